<%@ WebHandler Language="C#" Class="MeltaRo.Manage.get_product_for_pmtrule" %>
