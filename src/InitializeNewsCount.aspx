<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="InitializeNewsCount.aspx.cs" Inherits="ASPXCGI_InitializeNewsCount" %>
