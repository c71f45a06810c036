using System;
using System.IO;
using fscls;
using nsStcCls;

/// <summary>
/// gidenevrak_yeni_form.aspx: fill a document form (Forms/&lt;FormId&gt;.ix, stored by gie_formlar_yeni with its
/// fields by id inside div#PrivateForm01). p=1 (from gie_formlar_liste: @, @@ = FormId, @@@ hash, @@@@ file
/// group) starts a letter: AutoComplete.prepareGieForm keeps the filled form as a draft and answers the
/// gidenevrak_yeni.aspx?pt=2 link. p=2 (from evrak_hazirlaniyor, gidenevrak_son, evrak_onayla_giden_detay:
/// @ = letter id, @@ = FormId, @@@ hash) makes the filled form the body of that letter.
/// </summary>
public partial class gidenevrak_yeni_form : System.Web.UI.Page
{
    private nsUser.UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); return; }
        nsTmpTbl.PagePermission2User pp2u = new nsUser.PgScrt().getPagePermissions("gidenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idIns) { Response.Redirect("timeout.aspx?@=4"); return; }
        if (IsPostBack) return;

        string p = Request.QueryString["p"];
        if ((p != "1" || Request.QueryString.Count != 5) && (p != "2" || Request.QueryString.Count != 4)) { Response.Redirect("timeout.aspx?@=6"); return; }
        int rid, formId, grp = -1;
        try
        {
            rid = Convert.ToInt32(Request.QueryString["@"]);
            formId = Convert.ToInt32(Request.QueryString["@@"]);
            if (p == "1") grp = Convert.ToInt32(Request.QueryString["@@@@"]);
        }
        catch { Response.Redirect("timeout.aspx?@=7"); return; }

        string chk = (p == "1") ? ixfx.Str2SHA(grp.ToString() + rid + formId + uinf.sesID + "gEx_f+*5") : ixfx.Str2SHA(rid.ToString() + formId + uinf.sesID + "dF*m_9+");
        if (chk != Request.QueryString["@@@"]) { Response.Redirect("timeout.aspx?@=5"); return; }

        string frm = StcCls.getWebConfigValue("Forms") + formId + ".ix";
        if (!File.Exists(frm)) { Response.Redirect("timeout.aspx?@=8"); return; }
        ltForm.Text = File.ReadAllText(frm, System.Text.Encoding.GetEncoding(28599));

        // prepareGieForm's p1: rid_FormId_(file group | letter id)_1_(-1 for a draft | letter id)_validator
        string[] v = { rid.ToString(), formId.ToString(), (p == "1" ? grp : rid).ToString(), "1", (p == "1" ? -1 : rid).ToString() };
        hfPrm.Value = string.Join("_", v) + "_" + ixfx.Str2SHA(string.Concat(v) + uinf.UserID + uinf.sesID + "?giX_f+*5");
        btnKaydet.OnClientClick = "frmSave(); return false;";
        ClientScript.RegisterClientScriptBlock(GetType(), "frmSave",
            "function frmSave(){var d=document.getElementById('PrivateForm01');if(!d)return;var l=d.querySelectorAll('input,textarea,select');" +
            "for(var i=0;i<l.length;i++){var x=l[i];if(x.tagName=='TEXTAREA')x.textContent=x.value;" +
            "else if(x.tagName=='SELECT'){for(var j=0;j<x.options.length;j++){if(j==x.selectedIndex)x.options[j].setAttribute('selected','selected');else x.options[j].removeAttribute('selected');}}" +
            "else if(x.type=='checkbox'||x.type=='radio'){if(x.checked)x.setAttribute('checked','checked');else x.removeAttribute('checked');}else x.setAttribute('value',x.value);}" +
            "siteCall('prepareGieForm',{p1:document.getElementById('" + hfPrm.ClientID + "').value,p2:d.outerHTML},function(r){" +
            "if(r.indexOf('gidenevrak_yeni.aspx')==0)location.href=r;else alert(r=='ok_giden1'?'Form, evrak yazısı olarak kaydedildi.':r);});}", true);
    }
}
