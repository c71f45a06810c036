using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class gelenevrak_yeni
{
    protected Button btnxfocus;
    protected ScriptManager ScriptManager1;
    protected HiddenField idRemove;
    protected HiddenField idRemovekonu;
    protected HiddenField idRemoveusr;
    protected HiddenField idtxtusers;
    protected HiddenField idRecipients;
    protected HiddenField idkonusu;
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnkaydet;
    protected Button btnekle;
    protected Button btnekle2;
    protected Button btnVazgec;
    protected DropDownList drpBirim;
    protected DropDownList drpOnayci;
    protected HtmlInputText txtusers;
    protected HtmlInputText txtRecipients;
    protected HtmlInputText txtkonusu;
    protected TextBox txtkonusu_ex;
    protected TextBox txtilgi;
    protected TextBox txtsbno;
    protected TextBox txtevrakno;
    protected TextBox txttarih;
    protected DropDownList txtgelissekli;
    protected DropDownList txtturu;
    protected HtmlInputText txtPiBarx;
    protected TextBox txtKayiterisimno;
    protected TextBox txtekler;
    protected TextBox txtaciklama;
    protected TextBox txthavaleaciklama;
    protected DropDownList drpbilgiEdinme;
    protected TextBox txtguvenlikKdGecerlilik;
    protected DropDownList drpLanguages;
    protected DropDownList drparsivFormati;
    protected CheckBox chkKurumsal;
    protected CheckBox chktekifHaklariKanunu;
    protected HtmlGenericControl tmpFile;
    protected HtmlForm form1;
}
