<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Modules.SearchPdts" %>
<div>
  关键字：<input type="text" name="keyword" id="keyword" />
  分类：<select name="CatID" id="CatID"><%= BindCategories() %></select>
  品牌：<select name="BrandIDs" id="BrandIDs"><%= BindBrand("0") %></select>
</div>
