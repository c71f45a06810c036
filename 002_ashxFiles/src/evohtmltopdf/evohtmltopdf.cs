// The HTML-to-PDF converter's other namespace (see stubs/EvoPdf): pages import it and take nothing from it.
namespace evohtmltopdf
{
}
