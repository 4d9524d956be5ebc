using System;
using System.Collections.ObjectModel;

namespace Norrano.EnvironmentControl.Common
{
	/// <summary>
	/// 型別為 string 的集合資料
	/// </summary>
	[Serializable]
    public class ParameterStringCollection : ObservableCollection<string>
	{

	}
}
