using System;

/// <summary>
/// ScannerDlls.getScannerLibs dönüşü: tarayıcı kütüphanesi ve dil sözlüğü dosyaları ile özetleri.
/// </summary>
[Serializable]
public class ScannerDllsCls
{
    public byte[] scannerLib { get; set; }
    public string scannerLib_hash { get; set; }
    public byte[] lanDic { get; set; }
    public string lanDic_hash { get; set; }
}
