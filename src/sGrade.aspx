<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="sGrade.aspx.cs" Inherits="ASPXCGI_ProfessorGrading" %>
