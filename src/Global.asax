<%@ Application Inherits="priviNo.MvcApplication" Language="C#" %>
