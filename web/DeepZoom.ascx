<%@ Control Language="C#" AutoEventWireup="true" Inherits="DeepZoom" %>
<div id="container" runat="server"></div>
<input type="hidden" id="width" runat="server" />
<input type="hidden" id="height" runat="server" />
<input type="hidden" id="imageUrl" runat="server" />
<input type="hidden" id="tileSize" runat="server" />
<input type="hidden" id="tileOverlap" runat="server" />
