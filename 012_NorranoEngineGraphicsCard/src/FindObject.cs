/*
 * Finds where a GPU module with a given adapter index sits in a list, with one overload for AMD
 * modules and one for NVIDIA modules that work the same way. Each scans the list in order and
 * returns the zero-based position of the first element whose AdapterIndex matches. It returns -1
 * for a null or empty list, a negative adapterIndex, or no match.
 */
using System;
using System.Collections.Generic;

using Norrano.Engine.GraphicsCard.Amd;
using Norrano.Engine.GraphicsCard.Nvidia;

namespace Norrano.Engine.GraphicsCard
{
	public static class FindObject
	{
		public static int IndexOf(int	adapterIndex, ref List<AmdRadeonGraphicsModule>	amdGpuTable)
		{
			Int32	gpuIndex	= -1;
			bool	findIt		= false;
			
			// The do/while(false) block lets each guard break out early while gpuIndex is still
			// -1.
			do{
				if(amdGpuTable == null){					break;	}
				if(amdGpuTable.Count == 0){					break;	}
				if(adapterIndex < 0){						break;	}
				
				gpuIndex = 0;
				
				foreach(AmdRadeonGraphicsModule element in amdGpuTable){
					
					// Position and adapter index can differ; for example, if AdapterIndex values
					// are 0, 2, 5 and adapterIndex is 5, the scan counts past two elements and
					// returns 2.
					if(element.AdapterIndex != adapterIndex){	gpuIndex++;	}
					else{
						
						findIt = true;
						
						break;
					}
				}
				
				if(!findIt){	gpuIndex = -1;	}
			}
			while(false);
			
			return(gpuIndex);
		}
		
		public static int IndexOf(int	adapterIndex, ref List<NvidiaGeforceGraphicsModule>	nvidiaGpuTable)
		{
			Int32	gpuIndex	= -1;
			bool	findIt		= false;
			
			do{
				if(nvidiaGpuTable == null){					break;	}
				if(nvidiaGpuTable.Count == 0){				break;	}
				if(adapterIndex < 0){						break;	}
				
				gpuIndex = 0;
				
				foreach(NvidiaGeforceGraphicsModule element in nvidiaGpuTable){
					
					if(element.AdapterIndex != adapterIndex){	gpuIndex++;	}
					else{
						
						findIt = true;
						
						break;
					}
				}
				
				// Without this reset, a scan with no match would return the list's Count, not -1.
				if(!findIt){	gpuIndex = -1;	}
			}
			while(false);
			
			return(gpuIndex);
		}
	}
}
