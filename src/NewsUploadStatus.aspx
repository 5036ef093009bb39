<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="NewsUploadStatus.aspx.cs" Inherits="ASPXCGI_InitializeNewsPage" %>
