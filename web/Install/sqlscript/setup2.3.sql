-- setup2.3.sql: the views (PostgreSQL 15). Views read tables only.
GO
-- Non_Payment: the orders not yet paid (Status 0, shown as unpaid in OrderDB); read by OrderDB.GetNon_Payment.
CREATE VIEW Non_Payment AS
SELECT * FROM Orders WHERE Status = 0;
GO
-- Agent_AgentLevel: each agent member with the name of its agent level; the back-office member
-- list reads LevelName by MemberID (MemberDB.cs GetMembers: (select IsNull(LevelName,'') From
-- Agent_AgentLevel Where Agent_AgentLevel.MemberID = Member.MemberID)).
CREATE VIEW Agent_AgentLevel AS
SELECT a.MemberID, a.AgentID, a.AgentLevelID, l.AgentLevelName AS LevelName
FROM Agent a JOIN AgentLevel l ON l.AgentLevelID = a.AgentLevelID;
GO
