<%@ WebHandler Language="C#" Class="MeltaRo.Supplier.get_product_for_floor" %>
