<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.Install.Step2" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>MeltaRo 安装向导 - 数据库</title>
</head>
<body>
    <%-- Step2.aspx?type=setup&virtual=&ip=&name=&account=&pass= fills the database and writes
         web.config; the reply is the text "ok" or the error message. The database itself is not created:
         it must exist (empty) first, e.g. createdb -h 127.0.0.1 -U meltaro shop, then
         ip=127.0.0.1,1433&name=shop&account=meltaro&pass=meltaro. --%>
    <form id="Form1" method="get" action="Step2.aspx">
        <h1>数据库设置</h1>
        <p>请先建好一个空数据库，安装向导在其中创建表、存储过程、视图和初始数据。</p>
        <input type="hidden" name="type" value="setup" />
        <table>
            <tr><td>虚拟目录</td><td><input type="text" name="virtual" value="" /></td></tr>
            <tr><td>数据库服务器</td><td><input type="text" name="ip" value="" /></td></tr>
            <tr><td>数据库名称</td><td><input type="text" name="name" value="" /></td></tr>
            <tr><td>数据库用户</td><td><input type="text" name="account" value="" /></td></tr>
            <tr><td>数据库密码</td><td><input type="password" name="pass" value="" /></td></tr>
        </table>
        <input type="submit" value="安装" />
    </form>
</body>
</html>
