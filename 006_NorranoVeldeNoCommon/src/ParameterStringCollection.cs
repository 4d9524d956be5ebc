/*
 * Observable list of option strings that ControlConfigData indexes and FindData searches.
 */
namespace Norrano.VeldeNo.Common
{
	using System.Collections.ObjectModel;

	public class ParameterStringCollection : ObservableCollection<string>
	{
		public ParameterStringCollection()
		{
		}
	}
}
