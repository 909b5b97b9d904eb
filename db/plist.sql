CREATE TABLE [plist] (
    [ID] uniqueidentifier NOT NULL PRIMARY KEY,
    [orgID] uniqueidentifier NOT NULL,
    [pX] real NOT NULL,
    [pY] real NOT NULL,
    [pZ] real NOT NULL,
    [dX] real NOT NULL,
    [dY] real NOT NULL,
    [dZ] real NOT NULL
);
