<%@ Page Language="C#" AutoEventWireup="true" Inherits="etao.etao" %>
