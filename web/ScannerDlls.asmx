<%@ WebService Language="C#" Class="ScannerDlls" %>
