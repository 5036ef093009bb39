<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="News.aspx.cs" Inherits="ASPXCGI_FetchNews" %>
