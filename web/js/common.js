/* common.js: the client functions the pages' code-behind emits (dialogs, popups, previews, pickers,
   pins, list helpers). Plain ES5 + DOM + XMLHttpRequest; may be loaded in the head of any page.
   Pickers call AutoComplete.asmx (ScriptService: POST JSON, answer {"d": ...}). */

/* ---------- helpers ---------- */
function siteEl(id, doc) { return (doc || document).getElementById(id); }

function siteTxt(el) { return (el.textContent !== undefined ? el.textContent : el.innerText) || ''; }

function siteCall(method, args, done, fail) {
    var x = new XMLHttpRequest();
    x.open('POST', 'AutoComplete.asmx/' + method, true);
    x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    x.onreadystatechange = function () {
        if (x.readyState !== 4) return;
        var o = null;
        try { o = JSON.parse(x.responseText); } catch (e) { }
        if (x.status === 200 && o) { if (done) done(o.d); }
        else {
            var m = (o && o.Message) ? o.Message : ('Hata: ' + x.status);
            if (fail) fail(m); else alert(m);
        }
    };
    x.send(JSON.stringify(args || {}));
}

function siteForm() { return document.forms.length ? document.forms[0] : null; }

function siteRefreshBtn(win, id) {
    var d = win.document, ids = id ? [id] : ['btnyenile', 'btnYenile', 'btnRefresh'];
    for (var i = 0; i < ids.length; i++) { var b = d.getElementById(ids[i]); if (b) { b.click(); return; } }
}

/* ---------- modal iframe dialogs ---------- */
function siteDialog(win, title, w, h, url, onclose) {
    var d = win.document;
    w = parseInt(w, 10) || 600; h = parseInt(h, 10) || 400;
    var ov = d.createElement('div');
    ov.style.cssText = 'position:fixed;left:0;top:0;right:0;bottom:0;background:#000;opacity:0.3;filter:alpha(opacity=30);z-index:9000;';
    var bx = d.createElement('div');
    bx.style.cssText = 'position:fixed;left:50%;top:50%;width:' + w + 'px;height:' + (h + 26) + 'px;margin-left:-' + Math.round(w / 2) +
        'px;margin-top:-' + Math.round((h + 26) / 2) + 'px;background:#fff;border:1px solid #666;z-index:9001;';
    var hd = d.createElement('div');
    hd.style.cssText = 'height:24px;line-height:24px;padding:0 6px;background:#dde;font:bold 12px Arial;border-bottom:1px solid #999;';
    var cl = d.createElement('span');
    cl.style.cssText = 'float:right;cursor:pointer;';
    cl.innerHTML = '&#10006;';
    hd.appendChild(cl);
    hd.appendChild(d.createTextNode(title || ''));
    var fr = d.createElement('iframe');
    fr.setAttribute('frameBorder', '0');
    fr.style.cssText = 'width:100%;height:' + h + 'px;border:0;';
    fr.src = url;
    bx.appendChild(hd); bx.appendChild(fr);
    d.body.appendChild(ov); d.body.appendChild(bx);
    if (!win.siteDialogs) win.siteDialogs = [];
    var dlg = { ov: ov, bx: bx, onclose: onclose };
    win.siteDialogs.push(dlg);
    cl.onclick = function () { siteCloseDialog(win, dlg); };
    return dlg;
}

function siteCloseDialog(win, dlg) {
    win = win || window;
    var a = win.siteDialogs || [];
    if (!dlg) dlg = a[a.length - 1];
    if (!dlg) return;
    for (var i = 0; i < a.length; i++) if (a[i] === dlg) { a.splice(i, 1); break; }
    if (dlg.bx.parentNode) dlg.bx.parentNode.removeChild(dlg.bx);
    if (dlg.ov.parentNode) dlg.ov.parentNode.removeChild(dlg.ov);
    if (dlg.onclose) dlg.onclose();
}

/* a page shown inside a dialog may call closeDialog() to close it */
function closeDialog() {
    var p = window.parent;
    if (p && p !== window && p.siteCloseDialog) p.siteCloseDialog(p);
    else if (window.top && window.top.siteCloseDialog) window.top.siteCloseDialog(window.top);
    else window.close();
}

function privateDialog(title, w, h, url, refreshBtn) {
    siteDialog(window, title, w, h, url, function () { if (refreshBtn) siteRefreshBtn(window, refreshBtn); });
    return false;
}

function privateDialogTop(title, w, h, url, refreshBtn) {
    var me = window, t = window.top || window;
    if (!t.siteDialog) t = window;
    siteDialog(t, title, w, h, url, function () { if (refreshBtn) siteRefreshBtn(me, refreshBtn); });
    return false;
}

function eDialog(title, w, h, url) { return privateDialog(title, w, h, url, ''); }

/* upload / attachment dialogs: the page's attachment list (iframe tmpFile) is reloaded on close */
function siteReloadTmp() {
    var f = siteEl('tmpFile');
    if (!f) return;
    /* multifileTmp fills its list on a postback with Hidden1 = "1" */
    try { var d = f.contentWindow.document, h = d.getElementById('Hidden1'); if (h && d.forms.length) { h.value = '1'; d.forms[0].submit(); return; } } catch (e) { }
    f.src = f.src;
}
function OPageWJx(url) { siteDialog(window, 'Dosya Ekle', 620, 420, url, function () { siteReloadTmp(); siteRefreshBtn(window); }); return false; }
function OPageWJvz(url) { siteDialog(window, 'Dosya Ekle', 620, 420, url, siteReloadTmp); return false; }
function OPageWJx2(url) { siteDialog(window, 'Dosya Ekle', 620, 420, url, siteReloadTmp); return false; }
function _NewDoc(url) { siteDialog(window, 'Dosya Eki Oluştur', 900, 560, url, siteReloadTmp); return false; }
function openScannerDialog(url) { siteDialog(window, 'Tarayıcı', 760, 540, url, siteReloadTmp); return false; }
function openNewFormDialog(url) { siteDialog(window, 'Form Seçiniz', 560, 480, url, null); return false; }

/* shows an in-page div (e.g. divx2) as a small popup below the element */
function openDialog(el, divId, h, w) {
    var dv = siteEl(divId);
    if (!dv) return false;
    if (dv.style.display === 'block') { dv.style.display = 'none'; return false; }
    var r = el.getBoundingClientRect();
    dv.style.position = 'absolute';
    dv.style.left = (r.left + (window.pageXOffset || 0)) + 'px';
    dv.style.top = (r.bottom + (window.pageYOffset || 0)) + 'px';
    dv.style.height = h + 'px'; dv.style.width = w + 'px';
    dv.style.overflow = 'auto'; dv.style.zIndex = 8000; dv.style.background = '#fff';
    dv.style.display = 'block';
    return false;
}

/* ---------- popups ---------- */
function OpenPageX(url, name, h, w) {
    var o = window.open(url, name || '_blank', 'height=' + (h || 600) + ',width=' + (w || 800) + ',resizable=yes,scrollbars=yes,status=no,toolbar=no');
    if (o) o.focus();
    return false;
}
function OpenPageGeEvrak(url) { return OpenPageX(url, 'geEvrak', 750, 900); }
function OpenPageGiEvrak(url) { return OpenPageX(url, 'giEvrak', 750, 900); }
function WEvrakDetay(url) { return OpenPageX(url, 'geEvrak', 750, 900); }
function opnorjevr(url) { return OpenPageX(url, 'orjEvrak', 750, 900); }
function opnnwEvr(k, qs) {
    var p = ['gelenevrak_detay.aspx', 'gelenevrak_detay_a.aspx', 'gidenevrak_detay_a.aspx', 'gidenevrak_detay.aspx'][k];
    return OpenPageX(p + '?' + qs, 'evr' + k, 750, 900);
}
/* msg_bul passes the msg_detay query, msg_giden a whole URL */
function ppForm(s) { return OpenPageX(s.indexOf('.aspx') > 0 ? s : 'msg_detay.aspx?' + s, 'msgdetay', 600, 800); }

/* ---------- preview iframe ---------- */
var siteSelRow = null;
function sitePreviewFrame() {
    var ids = ['ifrmPreview', 'frmonizle', 'frmPreview', 'ifrm1', 'iframe1'];
    for (var i = 0; i < ids.length; i++) { var f = siteEl(ids[i]); if (f) return f; }
    var a = document.getElementsByTagName('iframe');
    for (var j = 0; j < a.length; j++) if (a[j].id !== 'tmpFile') return a[j];
    return null;
}
function GoIFrame(el, url) {
    if (siteSelRow && siteSelRow.style) siteSelRow.style.backgroundColor = '';
    if (el && el.style) { el.style.backgroundColor = '#ffe9a8'; siteSelRow = el; }
    var f = sitePreviewFrame();
    if (f) f.src = url; else OpenPageX(url, 'onizle', 700, 900);
    return false;
}
function GoIFrame_v2(el, url) { return GoIFrame(el, url); }
function GoIFrame2(el, url) { return GoIFrame(el, url); }
function previewFl(url) { return GoIFrame(null, url); }

/* ---------- lists ---------- */
/* toggles one "id," / "id." item in the hidden field srcx */
function rcChk(v) {
    var h = siteEl('srcx');
    if (!h) return;
    var s = h.value, i = s.indexOf(v);
    while (i > 0 && s.charAt(i - 1) !== ',' && s.charAt(i - 1) !== '.') i = s.indexOf(v, i + 1);
    h.value = (i >= 0) ? s.substring(0, i) + s.substring(i + v.length) : s + v;
}
function rdit(el) { if (el && el.style) el.style.fontWeight = 'normal'; }

function siteExpand(el, rcid, nxt) {
    var dv = siteEl(el.id + 'x'), lb = siteEl(el.id + 'y');
    if (!dv) return;
    if (dv.style.display === 'block') { dv.style.display = 'none'; if (lb) lb.innerHTML = '<b>+</b>'; return; }
    dv.style.display = 'block';
    if (lb) lb.innerHTML = '<b>-</b>';
    dv.innerHTML = '...';
    siteCall('getGeTakipEvrakDetay', { rcid: rcid, _next: nxt }, function (r) { dv.innerHTML = r; }, function (m) { dv.innerHTML = m; });
}
function expandDetail(el, rcid) { siteExpand(el, rcid, true); }
function expandDetailx(el, rcid) { siteExpand(el, rcid, false); }

function sitePostHidden(id, v) {
    if (!confirm('Kayıt silinecek. Emin misiniz?')) return false;
    var h = siteEl(id);
    if (h) { h.value = v; var f = siteForm(); if (f) f.submit(); }
    return false;
}
function dltrow(v) { return sitePostHidden('hf01x', v); }
function dltgroup(v) { return sitePostHidden('hf02x', v); }

/* branch relation checkboxes: keep the ins/del lists ("md5_id;...") in the hidden fields */
function siteTreeChk(chk, kod, sfx) {
    var ins = siteEl('rcIns_' + sfx), del = siteEl('rcDel_' + sfx);
    function rm(h) { if (h) h.value = h.value.split(kod + ';').join(''); }
    rm(ins); rm(del);
    var t = chk.checked ? ins : del;
    if (t) t.value += kod + ';';
}
function tree2OnClick_h(chk, kod) { siteTreeChk(chk, kod, 'h'); }
function tree2OnClick_g(chk, kod) { siteTreeChk(chk, kod, 'g'); }

/* storage-section tree ("id#name"): the pick goes to the page (or the page that opened it in a dialog), whole into
   txtSaklamaOrtami (the detailed searches read "id#name"), the name into txtsec */
function tree2OnClick(v) {
    var nm = v.substring(v.indexOf('#') + 1);
    var w = (window.parent && window.parent !== window) ? window.parent : window;
    var a = w.document.getElementById('txtSaklamaOrtami'), b = w.document.getElementById('txtsec');
    if (a) a.value = v;
    if (b) b.value = nm;
    if (w !== window) closeDialog();
    return false;
}

function showTitle(s) { alert(s); return false; }
function jAlert1(s) { alert(s); return false; }
function visibleToolbar() {
    var t = siteEl('toolbar') || siteEl('divToolbar');
    if (t) t.style.display = (t.style.display === 'none') ? '' : 'none';
}
/* a form was chosen in gie_formlar_liste (shown in a dialog): the letter page moves on to it */
function chooseForm(url) {
    var w = (window.parent && window.parent !== window) ? window.parent : window;
    w.location.href = url;
}
/* evrak_analiz: open the value list page for one criterion field */
function _openXPage(fieldId, page) {
    return OpenPageX(page + (page.indexOf('?') < 0 ? '?' : '&') + 'fld=' + encodeURIComponent(fieldId), 'xlist', 500, 600);
}

/* ---------- page-specific openers ---------- */
function siteDlgPage(title, w, h, url) { return privateDialog(title, w, h, url, ''); }
function siteDlgRefresh(title, w, h, url) {
    siteDialog(window, title, w, h, url, function () { siteRefreshBtn(window); });
    return false;
}
function usrtype(qs) { return siteDlgRefresh('Kullanıcı Tipi', 600, 320, 'kullanicitipleri_yeni.aspx' + qs); }
function egrup(qs) {
    var p = location.pathname.toLowerCase().indexOf('yetki_sablonlari') >= 0 ? 'yetki_sablonlari_yeni.aspx' : 'evrakGruplarimYeni.aspx';
    return siteDlgRefresh('Kayıt', 600, 320, p + qs);
}
function egrup2(qs) { return siteDlgRefresh('Yetki Şablonu Detay', 900, 560, 'yetki_sablonlari_detay.aspx' + qs); }
function tsfd1(qs) { return siteDlgRefresh('Tasfiye Planı', 700, 420, 'TasfiyePlanlariYeni.aspx' + qs); }
function tsfd2(qs) { return siteDlgRefresh('Tasfiye Planı Detay', 900, 560, 'TasfiyePlanlariDetay.aspx' + qs); }
function tsfd3(qs) { return OpenPageX('TasfiyePlanlari_Rapor.aspx' + qs, 'tsfRapor', 500, 700); }
function fileEx(qs) { return siteDlgRefresh('Dosya Uzantısı', 600, 320, 'DosyaUzantilariYeni.aspx' + qs); }
function editRecord(qs) { return siteDlgRefresh('Dosya Planı Düzelt', 760, 520, 'dolapklasor_duzelt.aspx?' + qs); }
function WHavaleDty(qs) {
    var p = location.pathname.toLowerCase().indexOf('gelenevrak_havale_edilen') >= 0 ? 'evrak_havale2xlist2.aspx' : 'evrak_havale2xlist.aspx';
    return siteDlgPage('Havale Hareketleri', 850, 450, p + '?@=' + qs);
}
function WOnayHareket(qs) { return siteDlgPage('Onay Hareketleri', 850, 450, 'evrak_onayhareket_giden.aspx?@=' + qs); }
function fxChkx(qs) { return siteDlgRefresh('Onay Bekleyen Evrak', 800, 500, 'evrak_onaybekleyenler_duzelt.aspx?@=' + qs); }

/* ---------- pins ---------- */
var sitePin = { img: null, key: '' };
function siteShowPin(img, key, top) {
    sitePin.img = img; sitePin.key = key || '';
    var dv = siteEl('pinDialog');
    if (!dv) return false;
    var r = img.getBoundingClientRect();
    dv.style.position = top ? 'fixed' : 'absolute';
    dv.style.left = (r.left + (top ? 0 : (window.pageXOffset || 0))) + 'px';
    dv.style.top = (r.bottom + (top ? 0 : (window.pageYOffset || 0))) + 'px';
    dv.style.display = 'block';
    return false;
}
function showflagChangerDlg(img, key) { return siteShowPin(img, key, false); }
function showflagChangerDlgTop(img, key) { return siteShowPin(img, key, true); }
function hideflagChangerDlg() { var dv = siteEl('pinDialog'); if (dv) dv.style.display = 'none'; return false; }
/* a document's pin (AutoComplete.changeGxEvrakFlag); without a document key it is the search filter sPinID */
function changeGxflag(n) {
    hideflagChangerDlg();
    var img = sitePin.img;
    if (!sitePin.key) {
        var h = siteEl('sPinID');
        if (h) h.value = n;
        if (img) img.src = 'images/pin' + n + '.png';
        return false;
    }
    siteCall('changeGxEvrakFlag', { param1: sitePin.key, flagId: n }, function (r) {
        if (r && r.charAt(0) === '#') alert(r.substring(1));
        else if (img) img.src = 'images/pin' + r + '.png';
    });
    return false;
}
/* evrak_gelen2gelen: the pin is kept for the save (flagClickedParamTMP) */
function changeGxflagTMP(n) {
    hideflagChangerDlg();
    var h = siteEl('flagClickedParamTMP');
    if (h) h.value = n;
    if (sitePin.img) sitePin.img.src = 'images/pin' + n + '.png';
    return false;
}

/* ---------- pickers ----------
   sPicker(mode, el, tobjy, xpr, x, tobjn): el is the text field; the ids go to the hidden field
   "id"+el.id or el.id with "txt" replaced by "id" (txtkonusu/idkonusu, txtRecipients/idRecipients,
   txtusers/idtxtusers).
   Modes: 2,10 one file-plan subject; 0,9 several subjects; 3 the sender of an incoming document (one);
   1 destinations of an outgoing letter (several); 6 forward to users/units (several); 7 person to person;
   8 users and user groups "#id" (several); 4 users "?id" and user groups by e-mail, the address added as
   " [address]" (several); 11 one branch, 12 several branches (the signed key "md5_id" of getSubeList2).
   Several picks are kept as "tok1;tok2;" and "text1 ; text2 ; ". Tokens: subject id; unit "+id";
   external unit "+-id" (its id is sent negative); free text "+0"; destination group "#id"; user "id"
   (forwarding) or "?id" (outgoing destination). Marks added at the end of the text (read by
   StcCls.gidenevrakGidisTuru / SmsEposta): " {G}", " {B}", " {GB}" (sending type of a destination),
   " {SMS}", " {EPOSTA}" (notify). */
var siteP = null;

function siteIdField(el) {
    var a = siteEl('id' + el.id);
    if (a) return a;
    var i = el.id.lastIndexOf('txt');
    return i >= 0 ? siteEl(el.id.substring(0, i) + 'id' + el.id.substring(i + 3)) : null;
}

var siteModes = {
    0: { kind: 'konu', multi: true }, 9: { kind: 'konu', multi: true },
    2: { kind: 'konu' }, 10: { kind: 'konu' },
    3: { kind: 'yer', xpr: false, tabs: [['Birimler', 1], ['Kurum Dışı', 2], ['Sistem İçi', 5], ['Tanımsız', 3]] },
    1: { kind: 'yer', multi: true, xpr: true, tabs: [['Birimler', 1], ['Kurum Dışı', 2], ['Sistem İçi', 5], ['Yer Grupları', 6], ['Kullanıcılar', 8], ['Tanımsız', 4]] },
    6: { kind: 'usr', multi: true, tabs: [['Kullanıcılar', 3], ['Birimler', 'sb']] },
    7: { kind: 'usr', multi: true, tabs: [['Kullanıcılar', 3]] },
    8: { kind: 'usr', multi: true, tabs: [['Kullanıcılar', 3], ['Gruplar', 9]] },
    4: { kind: 'usr', multi: true, eml: true, tabs: [['Kullanıcılar', 6], ['Gruplar', 9]] },
    11: { kind: 'usr', tabs: [['Şubeler', 'sb2']] }, 12: { kind: 'usr', multi: true, tabs: [['Şubeler', 'sb2']] }
};

function sPicker(mode, el, tobjy, xpr, x, tobjn) {
    var m = siteModes[mode];
    if (!m || !el) return false;
    siteClosePicker();
    siteP = { mode: mode, m: m, el: el, id: siteIdField(el), tobjy: tobjy || '', tobjn: tobjn || '', xpr: m.kind === 'yer' ? !!m.xpr : !!xpr, tab: null, last: null };
    var d = document.createElement('div');
    d.id = 'sitePicker';
    var r = el.getBoundingClientRect();
    d.style.cssText = 'position:absolute;z-index:8500;background:#fff;border:1px solid #668;padding:4px;width:460px;font:12px Arial;' +
        'left:' + (r.left + (window.pageXOffset || 0)) + 'px;top:' + (r.bottom + (window.pageYOffset || 0)) + 'px;';
    var h = '<div><input type="text" id="sitePkTxt" style="width:250px" />&nbsp;<input type="button" value="Ara" id="sitePkAra" />' +
        '&nbsp;<input type="button" value="Temizle" id="sitePkClr" />&nbsp;<input type="button" value="Kapat" id="sitePkKpt" /></div>';
    if (m.tabs) {
        h += '<div style="margin-top:3px">';
        for (var i = 0; i < m.tabs.length; i++)
            h += '<input type="button" id="sitePkTab' + i + '" value="' + m.tabs[i][0] + '" onclick="sitePickTab(' + i + ');" />';
        h += '</div>';
    }
    if (mode === 1)
        h += '<div style="margin-top:3px">Gönderim: <select id="sitePkGt"><option value="G">Gereği için</option><option value="B">Bilgi için</option><option value="GB">Gereği ve bilgi için</option></select></div>';
    h += '<div id="sitePkRes" style="margin-top:4px;height:260px;overflow:auto;border-top:1px solid #ccc"></div>';
    d.innerHTML = h;
    document.body.appendChild(d);
    var t = siteEl('sitePkTxt');
    siteEl('sitePkAra').onclick = function () { sitePickSearch(); };
    siteEl('sitePkClr').onclick = function () { el.value = ''; if (siteP.id) siteP.id.value = ''; };
    siteEl('sitePkKpt').onclick = siteClosePicker;
    t.onkeydown = function (e) { e = e || window.event; if (e.keyCode === 13) { sitePickSearch(); return false; } };
    if (m.kind === 'konu') siteKonu(-1, 0); else sitePickTab(0);
    t.focus();
    return false;
}

function siteClosePicker() {
    var d = siteEl('sitePicker');
    if (d) d.parentNode.removeChild(d);
    return false;
}

function siteShow(html) {
    var r = siteEl('sitePkRes');
    if (!r) return;
    if (html && html.charAt && html.charAt(0) === '#') html = html.substring(1);
    r.innerHTML = html || '<i>Kayıt bulunamadı.</i>';
}
function siteFail(m) { siteShow('<i>' + m + '</i>'); }

function siteSearchText() { var t = siteEl('sitePkTxt'); return t ? t.value : ''; }

function sitePickSearch() {
    var P = siteP;
    if (!P) return;
    if (P.m.kind === 'konu') {
        var s = siteSearchText();
        if (s === '') { siteKonu(-1, 0); return; }
        siteCall('sKlasorler2', { prefixText: s, prmt: P.m.multi ? 3 : 2 }, function (r) {
            if (r && r.indexOf(':::1') === 0) { var v = r.substring(4).split(';'); sitePick(v[0], v.slice(1).join(';')); }
            else siteShow(r);
        }, siteFail);
    } else sitePickTab(P.tab === null ? 0 : P.tab, siteSearchText());
}

/* file plan browsing: jprmt 2 = single pick, 0 = several (see sKlasorler) */
function siteKonu(recid, x) {
    var P = siteP;
    P.last = function () { siteKonu(recid, x); };
    siteCall('sKlasorler', { jrecid: recid, jprmt: P.m.multi ? 0 : 2, jprmt2: P.xpr ? '1' : '' }, siteShow, siteFail);
}

/* rcins2(id, el, kind, prmt, x): kind 0 = back, 3 = open folder, 1 = pick the subject */
function rcins2(id, el, kind, prmt, x) {
    if (kind === 1) sitePick(String(id), siteTxt(el).replace(/^\[[^\]]*\]\s*/, ''));
    else siteKonu(id, x);
}
/* a folder taken as a whole with Ctrl+click (search pages) */
function rcins_grp3(ev, el, tok) {
    ev = ev || window.event;
    if (ev && ev.ctrlKey) sitePick(tok.replace('#', ''), siteTxt(el).replace(/^\[[^\]]*\]\s*/, ''));
}

function sitePickTab(i, s) {
    var P = siteP;
    if (!P || !P.m.tabs) return;
    P.tab = i;
    s = s || '';
    for (var k = 0; k < P.m.tabs.length; k++) { var b = siteEl('sitePkTab' + k); if (b) b.style.fontWeight = (k === i ? 'bold' : 'normal'); }
    var j = P.m.tabs[i][1];
    P.last = function () { sitePickTab(i, ''); };
    if (P.m.kind === 'usr') {
        if (j === 'sb') siteCall('getSubeList', { searchText: s, tobjy: P.tobjy }, siteShow, siteFail);
        else if (j === 'sb2') siteCall('getSubeList2', { searchText: s }, siteShow, siteFail);
        else siteUsers(s, j);
    } else if (j === 8) siteCall('pvtSearch2', { searchText: s, jprmt: 8, tobjy: P.tobjy }, siteShow, siteFail);
    else siteCall('pvtSearch', { searchText: s, jprmt: j, xpr: P.xpr, tobjy: P.tobjy, tobjn: P.tobjn }, siteShow, siteFail);
}

function siteUsers(s, lt) {
    var P = siteP;
    siteCall('getUserList2', { sText: s, listtype: lt, tobjy: P.tobjy, insChkBox: P.mode === 6 || !!P.m.eml, tobjn: P.tobjn }, siteShow, siteFail);
}

/* "Geriye Dön" in the lists: back to the list shown before */
function btnList2_onclick(n) { if (siteP && siteP.last) siteP.last(); }

function siteMarks(idx) {
    var s = '', a = siteEl('chkSms' + idx), b = siteEl('chkeml' + idx);
    if (siteP.m.eml) return b ? ' [' + b.title + ']' : '';
    if (a && a.checked) s += ' {SMS}';
    if (b && b.checked) s += ' {EPOSTA}';
    return s;
}
function siteGt() { var g = siteEl('sitePkGt'); return g ? ' {' + g.value + '}' : ''; }

/* puts one pick into the page's fields */
function sitePick(tok, text) {
    var P = siteP;
    if (!P) return;
    text = text.replace(/;/g, ',').replace(/^\s+|\s+$/g, '');
    if (P.m.multi) {
        var ids = P.id ? P.id.value : '';
        if ((';' + ids).indexOf(';' + tok + ';') >= 0) return;
        if (P.id) P.id.value = ids + tok + ';';
        P.el.value = P.el.value + text + ' ; ';
    } else {
        if (P.id) P.id.value = tok;
        P.el.value = text;
        siteClosePicker();
    }
}

/* handlers inside the HTML that AutoComplete returns */
function rcins(tok, el, x) { sitePick(tok, siteTxt(el) + siteGt()); }                       /* unit "+id" (destinations) */
function rcins3(el, id) { sitePick(String(id), siteTxt(el)); }                              /* sender of an incoming document */
function rcins7(tok, el, idx) { sitePick(tok, siteTxt(el) + siteGt() + siteMarks(idx)); }  /* external unit with notify boxes */
function rcins9(gid, el) { var P = siteP; P.last = function () { sitePickTab(P.tab, ''); }; siteCall('pvtSearch', { searchText: String(gid), jprmt: 7, xpr: true, tobjy: P.tobjy, tobjn: P.tobjn }, siteShow, siteFail); }
function rcins9x(gid, el) { var P = siteP; P.last = function () { sitePickTab(P.tab, ''); }; siteCall('pvtSearch', { searchText: String(gid), jprmt: 7, xpr: false, tobjy: P.tobjy, tobjn: P.tobjn }, siteShow, siteFail); }
function rcins10(gid, el) { var P = siteP; siteCall('pvtSearch2', { searchText: String(gid), jprmt: 22, tobjy: P.tobjy }, siteShow, siteFail); }
function rcins11(tok, el) { sitePick(tok, siteTxt(el) + siteGt()); }                       /* user "?id" or external unit */
function rcins_grp(ev, tok, el, x, h) { sitePick(tok, siteTxt(el) + siteGt()); }            /* destination group "#id" */
function rcins_grp2(ev, tok, el, x, h) { sitePick(tok, siteTxt(el) + siteGt()); }
function rcins4x(id, j) {
    var P = siteP;
    var a = j === 7 ? { searchText: String(id), jprmt: 88 } : { searchText: '', jprmt: j === 5 ? 5 : 8 };
    a.tobjy = P.tobjy;
    siteCall('pvtSearch2', a, siteShow, siteFail);
}
/* users: rcins4 plain row, rcins8 row with notify boxes; len = length of the name part */
function rcins4(id, el, len, x, y) { sitePick(String(id).replace('?', ''), siteTxt(el).substring(0, len)); }
function rcins8(tok, el, len, idx) { sitePick(siteP.m.eml ? String(tok) : String(tok).replace('?', ''), siteTxt(el).substring(0, len) + siteMarks(idx)); }
function rcins6(id, el, x) { sitePick(String(id), siteTxt(el).replace(/^\(!\)\s*/, '')); }   /* approver */
function rcins5(tok, el) { sitePick(tok, siteTxt(el)); }                                    /* unit "+id" of the branch */
/* list switches of getUserList2 */
function rcins4i(lt, c) { siteUsers('', lt); }
function rcins4y(lt, c) { siteUsers('', lt); }
function rcins4m(lt, c) { siteUsers('', lt); }
function rcins4q(id, lt, c) { siteUsers(String(id), 4); }
function rcins4z(id, lt, c) { siteUsers(String(id), 8); }
function rcins4n(ev, tok, el) { sitePick(tok, siteTxt(el)); }                             /* user group "#id" */
/* a branch (getSubeList2): its signed key "md5_id" is kept (StcCls.getHashID checks it); the page's branch lists are reloaded */
function rcins13(el, key) { sitePick(key, siteTxt(el)); siteRefreshBtn(window, 'btnSubeRefresh'); }

/* personal templates of the letter editor (getUserTemplates HTML, listed in the dialog kullanici_sablonlari): the text
   goes into the editor of the page that opened the dialog, the page style it was saved with into its drpEStil */
function siteEditorWin() { var p = window.parent; return p && p !== window && siteEl('FCKeditor1', p.document) ? p : window; }
function loadFile(id, sablonID) {
    siteCall('save2usertemplate', { p1: '-1', p2: String(id), p3: '' }, function (r) {
        if (r && r.charAt(0) === '#') { alert(r.substring(1)); return; }
        var w = siteEditorWin();
        siteEditorInsert(w, 'FCKeditor1', r);
        var st = siteEl('drpEStil', w.document);
        if (st && sablonID > 0) st.value = String(sablonID);
        if (w !== window) closeDialog();
    });
}
/* kullanici_sablonlari: the list filtered by the typed title; "Kaydet" stores the opener editor's text as a new template */
function siteTplList() {
    siteCall('getUserTemplates', { _rectitle: siteEl('txtSablonAra').value }, function (r) {
        siteEl('divSablonlar').innerHTML = r.charAt(0) === '#' ? siteHtmlEnc(r.substring(1)) : r;
    });
}
function siteTplSave() {
    siteCall('save2usertemplate', { p1: siteEl('txtSablonAdi').value, p2: siteEditorWin().siteEditorHtml('FCKeditor1'), p3: siteEl('drpEStil').value }, function (r) {
        alert(r.charAt(0) === '#' ? r.substring(1) : r);
        siteTplList();
    });
}
function deleteStyle1(id) {
    if (!confirm('Şablon silinecek. Emin misiniz?')) return;
    siteCall('removeUserTemplates', { recId: id }, function () {
        var a = document.getElementsByTagName('img');
        for (var i = 0; i < a.length; i++)
            if ((a[i].getAttribute('onclick') || '').indexOf('deleteStyle1(' + id + ')') === 0) {
                var tr = a[i].parentNode.parentNode;
                tr.parentNode.removeChild(tr);
                break;
            }
    });
}

/* clicks outside close the pin dialog */
if (document.addEventListener) document.addEventListener('mousedown', function (e) {
    var dv = document.getElementById('pinDialog'), t = e.target;
    if (!dv || dv.style.display !== 'block') return;
    while (t) { if (t === dv) return; t = t.parentNode; }
    if (e.target !== sitePin.img) dv.style.display = 'none';
}, false);

/* ---------- buttons that open a page before their own postback ---------- */
/* opens url in a dialog of the top window; when it is closed the button posts its page back (e.g. to reload a list) */
function siteDlgThen(btn, title, w, h, url) {
    if (btn.siteGo) return true;
    var t = (window.top && window.top.siteDialog) ? window.top : window;
    siteDialog(t, title, w, h, url, function () { btn.siteGo = true; btn.click(); });
    return false;
}

/* ---------- actions joined to their pages ---------- */
/* a hidden field the code fills with an address (barprnCmd, Hidden1, windowHref1) opens it once, in the window
   named by nameId's field; where the browser blocks the window the page itself goes there */
function siteOpenCmd(id, nameId) {
    var h = siteEl(id), n = nameId ? siteEl(nameId) : null;
    if (!h || !h.value) return;
    var url = h.value;
    h.value = '';
    var w = window.open(url, (n && n.value) || '_blank', 'height=750,width=900,resizable=yes,scrollbars=yes,status=no,toolbar=no');
    if (w) w.focus(); else location.href = url;
}

/* "Tümünü Seç": ticks every row box (rx..) of the list, each through its own rcChk */
function siteChkAll() {
    var a = document.getElementsByTagName('input');
    for (var i = 0; i < a.length; i++)
        if (a[i].type === 'checkbox' && a[i].id.indexOf('rx') === 0 && !a[i].checked) a[i].click();
    return false;
}

/* the ticked rows (srcx "id,id,") go to a page, e.g. the bulk approval, in the preview frame */
function siteTicked(url) {
    var h = siteEl('srcx');
    if (!h || !h.value) { alert('Kayıt seçiniz.'); return false; }
    return GoIFrame(null, url + h.value);
}

/* asks, then sets the hidden field the code checks and clicks the button whose handler reads it */
function siteConfirmClick(msg, id, v, btn) {
    if (msg && !confirm(msg)) return false;
    var h = siteEl(id), b = siteEl(btn);
    if (h) h.value = v;
    if (b) b.click();
    return false;
}

/* opens a page that takes its values as a postback in a new window, puts vals ({id: value}) into its fields
   once it has loaded and clicks its button btn (else posts its form; with btn === '' it only fills) */
function sitePostTo(url, vals, btn) {
    var w = window.open(url, '_blank', 'height=700,width=850,resizable=yes,scrollbars=yes,status=no,toolbar=no');
    if (!w) return false;
    var t = setInterval(function () {
        var d;
        try { d = w.document; } catch (e) { clearInterval(t); return; }
        if (!d || d.readyState !== 'complete' || !d.forms.length || d.location.href.indexOf(url) < 0) return;
        clearInterval(t);
        for (var k in vals) { var o = d.getElementById(k); if (o) o.value = vals[k]; }
        if (btn) { var b = d.getElementById(btn); if (b) b.click(); }
        else if (btn !== '') d.forms[0].submit();
    }, 100);
    return false;
}

/* BarkodAyarlari_seri "Yazdır": the series' fields to BarkodAyarlari_yazdir2, which answers the label PDF */
function barSeri(url) {
    var v = { hfx: '1' }, a = ['drpBars', 'drpType', 'txtDate', 'txtNumber', 'txtCopy', 'txtEmty', 'chkTest'];
    for (var i = 0; i < a.length; i++) {
        var e = siteEl(a[i]);
        if (e) v[a[i]] = e.type === 'checkbox' ? (e.checked ? 'on' : '') : e.value;
    }
    return sitePostTo(url, v, null);
}

function siteEditorHtml(id) {
    if (window.CKEDITOR && CKEDITOR.instances[id]) return CKEDITOR.instances[id].getData();
    var t = siteEl(id);
    return t ? t.value : '';
}
/* html into the editor ed of window w (the CKEditor instance, else the stand-in's text area) */
function siteEditorInsert(w, ed, html) {
    if (w.CKEDITOR && w.CKEDITOR.instances[ed]) w.CKEDITOR.instances[ed].insertHtml(html);
    else { var t = siteEl(ed, w.document); if (t) t.value += html; }
}
function siteHtmlEnc(s) { return s.replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;'); }

/* gidenevrak_yeni "Önizle": the letter being written, in the fields gidenevrak_onizle_tmp reads; there the
   user picks the options and clicks "Önizle" for the PDF. One destination is named (selectedItemValId brings
   its address line), several are left as "....." as on the approved letter. */
function giOnizle(url) {
    function v(id) { var e = siteEl(id); return e ? e.value : ''; }
    var d = siteEl('drpOnayci'), c = siteEl('chkDigitalSignature');
    var ids = v('idRecipients').split(';'), names = v('txtRecipients').split(';'), n = [], m = [];
    for (var i = 0; i < names.length; i++) if (names[i].replace(/\s+/g, '') !== '') { n.push(names[i]); m.push(ids[i] || ''); }
    return sitePostTo(url, {
        previewType: '1', hf0: d && d.selectedIndex >= 0 ? d.options[d.selectedIndex].text : '', hf1: siteHtmlEnc(siteEditorHtml('FCKeditor1')),
        hf2: n.length === 1 ? n[0].replace(/\s*\{[^}]*\}/g, '').replace(/^\s+|\s+$/g, '') : '.....', selectedItemValId: n.length === 1 ? m[0] : '',
        hf3: v('drpEStil'), hf4: v('txtekler'), hf5: v('txtilgi'), hf6: v('txtkonusu_ex') || v('txtkonusu'), hf7: v('txtturu'),
        hf8: v('drpBirim'), hf15: v('idkonusu'), hf16: v('txtDagitim'), hf17: v('txtBilgi'), hf18: c && c.checked ? '1' : ''
    }, '');
}

/* editor toolbar "Resim": the image library (fck_images) in a window; a pick there goes into this editor */
function fckImages(url, ed) { window.siteImgEd = ed; return OpenPageX(url, 'fckImages', 500, 700); }
/* fck_images: the picked image (ImgViewer.aspx?@=name) into the editor of the page that opened it */
function fckPick(name) {
    var o = window.opener, img = '<img src="ImgViewer.aspx?@=' + name + '" alt="" />';
    if (!o || o.closed) return false;
    siteEditorInsert(o, o.siteImgEd || 'FCKeditor1', img);
    window.close();
    return false;
}

/* gelenevrak_havale_yap: the page remembers the document it was opened from; after a save (idRecordStatus =
   goMaster) it goes back there, where the forwarding shows */
function siteGoMaster(id) {
    var h = siteEl(id), k = 'siteMaster' + location.pathname + location.search, done = h && h.value === 'goMaster';
    var u = '';
    try {
        if (done) { u = sessionStorage.getItem(k) || ''; sessionStorage.removeItem(k); }
        else if (document.referrer && document.referrer.indexOf(location.pathname) < 0) sessionStorage.setItem(k, document.referrer);
    } catch (e) { }
    if (done) location.replace(u || 'htmlfl/NoMessage2.htm');
}

/* a dialog page whose code sets its done flag (dosya_eki_olustur iOkay = "1") closes; the page that opened
   it reloads its attachment list */
function siteDoneClose(id) { var h = siteEl(id); if (h && h.value === '1') closeDialog(); }
