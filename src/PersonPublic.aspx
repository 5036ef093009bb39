<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="PersonPublic.aspx.cs" Inherits="ASPXCGI_PersonPublic" %>
