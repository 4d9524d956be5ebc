/*
 * Observable list of ControlConfigData items, which FindData searches by application id.
 */
namespace Norrano.VeldeNo.Common
{
	using System.Collections.ObjectModel;

	public class ControlConfigDataCollection : ObservableCollection<ControlConfigData>
	{
		public ControlConfigDataCollection()
		{
		}
	}
}
