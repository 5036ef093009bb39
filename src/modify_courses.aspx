<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="modify_courses.aspx.cs" Inherits="ASPXCGI_CourseManage" %>
