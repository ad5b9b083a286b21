-- The login database: each user's row names the company database (D_atabase) that the jobs read.
CREATE TABLE [dbo].[U_ser] (
    [LOGID] int NOT NULL PRIMARY KEY,
    [LOGNAME] nvarchar(50) NULL,
    [LOGPSW] nvarchar(50) NULL,
    [D_atabase] nvarchar(50) NULL
)
GO
