<%@ Control Language="C#" AutoEventWireup="true" Inherits="DeepZoom" %>
<div id="container" runat="server" style="width:400px;height:300px"></div>
<input type="hidden" id="width" runat="server" />
<input type="hidden" id="height" runat="server" />
<input type="hidden" id="imageUrl" runat="server" />
<input type="hidden" id="tileSize" runat="server" />
<input type="hidden" id="tileOverlap" runat="server" />
<script type="text/javascript" src="js/openseadragon/openseadragon.min.js"></script>
<script type="text/javascript">
    /* the zoom viewer (openseadragon, fetched by run.sh): one level of the size the control worked out,
       the picture from DeepZoomImage.ashx for the imageUrl token; no size means no picture */
    (function () {
        function v(id) { return document.getElementById(id).value; }
        var w = v('<%= width.ClientID %>'), h = v('<%= height.ClientID %>'), tk = v('<%= imageUrl.ClientID %>');
        if (!w || !h || !tk) return;
        OpenSeadragon({
            element: document.getElementById('<%= container.ClientID %>'),
            prefixUrl: 'js/openseadragon/images/',
            tileSources: { type: 'legacy-image-pyramid', levels: [{ url: 'DeepZoomImage.ashx?@=' + encodeURIComponent(tk), width: w, height: h }] }
        });
    })();
</script>
