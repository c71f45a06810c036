/*
 * Sends a stored file inline as a PDF to a signed-in user. The request must carry exactly two
 * query-string values: a record id, and a Str2SHA hash of that id, the session id and a fixed
 * suffix. If the hash does not match or the id is below 1, the request stops with a plain-text
 * message. Otherwise sFaxInbox1 returns a file name, which is joined to the FaxDir setting. The
 * file is read and passed through fscls.ixfx.ixd by reference, then written with headers that
 * forbid caching. Each failure path writes a short text message and ends the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class ImgViewer2 : System.Web.UI.Page
{
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        nsUser.UserInf uinf = nsUser.GetUserInf.GetUsrInf();

        Response.Clear();

        // The values are read by position, not by key name. A third parameter, or an anonymous
        // user, falls through to the "parameter expected" message.
        if (Request.QueryString.Count == 2 && uinf != null)
        {
            int recid = -1;
            string xprm = String.Empty;

            try
            {
                recid = Convert.ToInt32(Request.QueryString[0]);
                xprm = Request.QueryString[1];
            }
            catch
            {
                // If parsing fails, recid is -1 and xprm may still be empty, so the check below
                // rejects the request through recid < 1.
                recid = -1;
            }

            // The session id is part of the hashed text, so a link built in one session produces a
            // different hash in another and is refused there.
            if (fscls.ixfx.Str2SHA(recid.ToString() + uinf.sesID + "Gf@K_x01") != xprm || recid < 1)
            {
                Response.ContentType = "text/plain";
                Response.Write("Gecersiz parametre !");
                Response.End();
                return;
            }

            string faxFolder = nsStcCls.StcCls.getWebConfigValue("FaxDir");

            nsAlnovia.ExType cmdx = new nsAlnovia.ExType();
            using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
            {
                alnovia.NewParam("@recID", recid);
                alnovia.NewParam("@userID", uinf.UserID);
                alnovia.NewParam("@userIP", Request.UserHostAddress);
                // The record id, user id and client address are sent with the query. The file name
                // comes back in ReturnVal2, which may be null or DBNull when no row matches.
                cmdx = alnovia.ExcQuery("sFaxInbox1", nsAlnovia.SQLReturnType.returnObject, 70);
            }

            if (!cmdx.NoError || cmdx.ReturnVal2 == null || cmdx.ReturnVal2 == DBNull.Value)
            {
                Response.ContentType = "text/plain";
                Response.Write("Dosya veri tabanindan okunamadi !");
                Response.End();
                return;
            }

            // The path is built by plain concatenation. FaxDir must therefore end with a separator
            // unless the stored name begins with one.
            if (System.IO.File.Exists(faxFolder + cmdx.ReturnVal2.ToString()))
            {
                string fPath = faxFolder + cmdx.ReturnVal2.ToString();
                byte[] contents = System.IO.File.ReadAllBytes(fPath);

                fscls.ixfx.ixd(ref contents);

                // Anything already buffered is cleared again so that only the file bytes reach the
                // client.
                Response.Clear();
                Response.Cache.SetNoStore();
                Response.BufferOutput = true;
                // Content-Length is taken from the buffer after ixd has run, because that buffer
                // is what gets sent.
                Response.AddHeader("Content-Length", contents.Length.ToString());
                Response.AddHeader("Content-Disposition", "inline; filename=" + "GelenFax.pdf");
                Response.AddHeader("Expires", "0");
                Response.AddHeader("Pragma", "no-cache");
                Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
                Response.ContentType = "application/pdf";
                Response.BinaryWrite(contents);
                contents = null;
                Response.Flush();
                Response.End();
            }
            else
            {
                Response.ContentType = "text/plain";
                Response.Write("Dosya bulunamadi !");
                Response.End();
            }
        }
        else
        {
            Response.ContentType = "text/plain";
            Response.Write("Parametre bekleniyordu !");
            Response.End();
        }
    }

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
}
