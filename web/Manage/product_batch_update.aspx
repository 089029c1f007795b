<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.product_batch_update" %>
