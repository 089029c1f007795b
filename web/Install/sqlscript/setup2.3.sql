-- setup2.3.sql: the views (PostgreSQL 15). Views read tables only.
GO
-- Non_Payment: the orders not yet paid (Status 0, shown as unpaid in OrderDB); read by OrderDB.GetNon_Payment.
CREATE VIEW Non_Payment AS
SELECT * FROM Orders WHERE Status = 0;
GO
