using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using nsStcCls;

/// <summary>
/// User control that stores the image URL, the scaled image size and the tile settings in hidden
/// inputs so page script can read them. Width and Height set the container's inline style instead
/// of the base control's size.
/// </summary>
public class DeepZoom : System.Web.UI.UserControl
{
    protected HtmlInputHidden width;
    protected HtmlInputHidden height;
    protected HtmlInputHidden imageUrl;
    protected HtmlInputHidden tileSize;
    protected HtmlInputHidden tileOverlap;
    protected HtmlGenericControl container;

    protected void Page_Load(object sender, EventArgs e)
    {

    }

    public string ImageUrl
    {
        get { return imageUrl.Value; }
        set
        {
            // İlk önce imageUrl alanını dolduruyoruz
            imageUrl.Value = value;

            // width ve height alanlarına esas değerleri hesaplamak için
            // görüntü dosyasını hafızaya yüklüyoruz
            System.Drawing.Bitmap bmp = StcCls.LoadImage(ImageUrl);
            // When the image cannot be loaded, imageUrl has already changed but width and height
            // keep their earlier values.
            if (bmp == null) return;

            int dimX = bmp.Width;
            int dimY = bmp.Height;
            // Only the pixel dimensions are needed, so the bitmap is released before any
            // calculation.
            bmp.Dispose();

            // Görüntü en-boy oranını bozmadan CSS'e yüklemek için
            // iki sınıf türü (seadragon-width, seadragon-height) etkinleştirilir
            // ancak hiçbir zaman ikisi birden aktif edilemez.
            // En-boy oranı korunmadan görüntü CSS'e boy olarak büyütülür, 
            // aşan taraf otomatik olarak gizlenir.
            // burada width ve height olarak atanan değerlerin biri
            // mutlaka 2^n olarak ayarlanmalıdır, 2'nin kuvveti olmak
            // zorunda yoksa CSS boyut ayarları alınmıyor. 
            int level = (int)Math.Ceiling(Math.Log(Math.Max(dimX, dimY), 2)) + 1;
            // Example: a 1000x600 image gives log2(1000) ≈ 9.97, ceiling 10, plus 1 = level 11, so
            // size = 2048.
            int size = (int)Math.Pow(2, level);

            // Görüntünün en veya boyu CSS'e uygun değere büyütülüyor.
            // Görüntü boyutu ile CSS'teki boyut oranı aynıdır.
            if (dimX > dimY)
            {
                width.Value = size.ToString();
                // Integer division truncates: 2048 * 600 / 1000 = 1228.
                height.Value = ((size * dimY) / dimX).ToString();
            }
            else
            {
                // Square images take this branch, so both sides become size.
                width.Value = ((size * dimX) / dimY).ToString();
                height.Value = size.ToString();
            }
        }
    }

    [System.ComponentModel.Bindable(true),
    System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue("400px")]
    public new System.Web.UI.WebControls.Unit Width
    {
        // Reads the value back from the container's inline style, not from the base UserControl.
        get { return System.Web.UI.WebControls.Unit.Parse(container.Style["width"]); }
        set { container.Style["width"] = value.ToString(); }
    }

    [System.ComponentModel.Bindable(true),
    System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue("300px")]
    public new System.Web.UI.WebControls.Unit Height
    {
        get { return System.Web.UI.WebControls.Unit.Parse(container.Style["height"]); }
        set { container.Style["height"] = value.ToString(); }
    }

    [System.ComponentModel.Bindable(true),
    System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue("256")]
    public int TileSize
    {
        // int.Parse throws if the hidden input is empty or not numeric. DefaultValue is designer
        // metadata only and never fills the input.
        get { return int.Parse(tileSize.Value); }
        set { tileSize.Value = value.ToString(); }
    }

    [System.ComponentModel.Bindable(true),
    System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue("1")]
    public int TileOverlap
    {
        get { return int.Parse(tileOverlap.Value); }
        set { tileOverlap.Value = value.ToString(); }
    }
}
