public partial class gidenevrak_duzelt : System.Web.UI.Page {
    /// <summary>
    /// Button used only as a client-side focus target; it has no server handler on this page.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Button btnxfocus;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    
    /// <summary>
    /// Hidden field written by client script; the server code on this page never reads it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.HiddenField hffx;
    
    /// <summary>
    /// Semicolon-separated picker IDs of recipients the user removed, e.g. "+12;#5;". On save, each
    /// one is deleted with dGiden2Sube before the current list is inserted.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.HiddenField idRemove;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.HiddenField idRemovekonu;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.HiddenField idRemoveusr;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.HiddenField idtxtusers;
    
    /// <summary>
    /// Semicolon-separated recipient IDs. Each entry lines up by index with a name in
    /// txtRecipients, and every entry ends with ';', so a split gives one extra empty element at
    /// the end.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.HiddenField idRecipients;
    
    /// <summary>
    /// File-plan (subject) ID picked on the client; btnkaydet_Click parses it as konuID, and a
    /// value below 1 is rejected.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.HiddenField idkonusu;
    
    /// <summary>
    /// Holds "cikisBrm;vklusr", for example "14;0", so client script can see the sending unit and
    /// the proxy user.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.HiddenField drpBirim;
    
    /// <summary>
    /// Set to "1" whenever the save stops with a message in lblerrr, so the client can tell that
    /// the form came back with errors.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Button btnkaydet;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Button btnekle;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Button btnKayitBlg;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Label Label2;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Label Label3;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Label Label1;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Label Label5;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Label Label16;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Label Label8;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Label Label14;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Label lblKalem;
    
    /// <summary>
    /// Record type; the value 1, together with the approver being the current user, triggers
    /// immediate approval and numbering.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.DropDownList drpKayitTuru;
    
    /// <summary>
    /// Values are compound IDs split by getIDs2 into the approver and a second user. A first part
    /// of -100 or lower is a Users2A entry rather than a user ID.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.DropDownList drpOnayci;
    
    /// <summary>
    /// Shown only from drpOnayci_SelectedIndexChanged; it is honoured only while it is visible.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.CheckBox chkDigitalSignature;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.TextBox txtaciklama2;
    
    /// <summary>
    /// Approval block; it is hidden when eotp is 1, and that also skips approver validation on
    /// save.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.HtmlControls.HtmlTable onayBlg;
    
    /// <summary>
    /// Display list of recipient names, each followed by " ; ". It must stay index-aligned with
    /// idRecipients.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtRecipients;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.TextBox txtkonusu_ex;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.TextBox txtilgi;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.DropDownList txtgelissekli;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.DropDownList txtturu;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.DropDownList drpEStil;
    
    /// <summary>
    /// Editable body, used when _formID is -1 or above. The body is saved from here only.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::CKEditor.NET.CKEditorControl FCKeditor1;
    
    /// <summary>
    /// Read-only body literal, used instead of the editor when _formID is below -1. Its content is
    /// never written back.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.Literal FCKeditor1x;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.TextBox txtekler;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.TextBox txtDagitim;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.TextBox txtBilgi;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.TextBox txtaciklama;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.DropDownList drpbilgiEdinme;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.TextBox txtguvenlikKdGecerlilik;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.DropDownList drpLanguages;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.DropDownList drparsivFormati;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.CheckBox chkKurumsal;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.WebControls.CheckBox chktekifHaklariKanunu;
    
    /// <summary>
    /// Element whose src is set to the temporary-attachment page through a hashed link built in
    /// Page_Load.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl tmpFile;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.HttpScriptCompilerPage", "4.0.0.0")]
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
