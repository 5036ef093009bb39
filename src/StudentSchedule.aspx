<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="StudentSchedule.aspx.cs" Inherits="ASPXCGI_StudentCourse" %>
