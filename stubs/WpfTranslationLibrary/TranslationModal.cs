// Stand-in for WpfTranslationLibrary.TranslationModal of the maker's translation library: the
// base window of the library's dialogs. A plain Window; it translates nothing.
using System.Windows;

namespace WpfTranslationLibrary
{
	public class TranslationModal : Window
	{
	}
}
