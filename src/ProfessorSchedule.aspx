<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="ProfessorSchedule.aspx.cs" Inherits="ASPXCGI_ProfessorSchedule" %>
