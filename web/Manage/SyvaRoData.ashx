<%@ WebHandler Language="C#" Class="SyvaRo.SyvaRoData" %>
