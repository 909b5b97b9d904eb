INSERT INTO [plist] VALUES (randomblob(16), zeroblob(16), 0, 20, 0, 0, 0, 1);
INSERT INTO [plist] VALUES (randomblob(16), zeroblob(16), 0, -20, 0, 0, 0, 1);
INSERT INTO [plist] VALUES (randomblob(16), zeroblob(16), 15, 5, 15, 1, 0, 0);
INSERT INTO [plist] VALUES (randomblob(16), zeroblob(16), -15, -5, -15, -1, 0, 0);
INSERT INTO [plist] VALUES (randomblob(16), randomblob(16), 0, 25, 0, 0, 0, 1);
