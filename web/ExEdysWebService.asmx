<%@ WebService Language="C#" Class="ExEdysWebService" %>
