<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="GetGrade.aspx.cs" Inherits="ASPXCGI_GetGrade" %>
