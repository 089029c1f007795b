<%@ WebHandler Language="C#" Class="MeltaRo.Supplier.get_goods_for_floor" %>
