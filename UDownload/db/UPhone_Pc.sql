CREATE TABLE IF NOT EXISTS U_DownloadFile (
  DowId INTEGER PRIMARY KEY, DowUrl TEXT, DowIsEnd INTEGER, DowFileName TEXT,
  DowAddtime INTEGER, DowEndTime INTEGER, DowName TEXT, DowTypeId INTEGER, DowImg TEXT,
  DowTotalBytes INTEGER, DowPerCent INTEGER, TotalDownloadedByte INTEGER, DowSource INTEGER);
