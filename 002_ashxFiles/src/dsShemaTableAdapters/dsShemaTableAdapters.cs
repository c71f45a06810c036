// Namespace dsShemaTableAdapters: named by a using in Eml_Filter_edit.cs and gidenevrak_detay_ozl.cs; nothing is taken from it.
namespace dsShemaTableAdapters
{
}
