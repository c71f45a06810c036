// Namespace sendSMS: named by a using in dolapklasor_duzelt.aspx.cs and sdisi_evrak_onizle.aspx.cs; nothing is taken from it.
namespace sendSMS
{
}
