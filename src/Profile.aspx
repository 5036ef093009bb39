<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="Profile.aspx.cs" Inherits="ASPXCGI_Profile" %>
