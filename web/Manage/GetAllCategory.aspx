<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.GetAllCategory" ContentType="text/javascript" %>
