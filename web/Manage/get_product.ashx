<%@ WebHandler Language="C#" Class="MeltaRo.Manage.get_product" %>
