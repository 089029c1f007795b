// The SQL Server stand-in for this project: TDS on PostgreSQL.
System.Console.WriteLine("hi " + typeof(Npgsql.NpgsqlConnection).Assembly.GetName().Version);
