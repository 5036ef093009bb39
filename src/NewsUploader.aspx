<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="NewsUploader.aspx.cs" Inherits="ASPXCGI_UploadNews" %>
