<%@ WebHandler Language="C#" Class="MeltaRo.Manage.get_goods_for_suit" %>
