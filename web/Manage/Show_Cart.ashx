<%@ WebHandler Language="C#" Class="MeltaRo.Manage.Show_Cart" %>
