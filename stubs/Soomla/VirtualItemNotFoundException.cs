// Stand-in for the Soomla store plug-in's VirtualItemNotFoundException (not available here): thrown for an item id
// the store was not initialised with.
using System;

namespace Soomla.Store
{
	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException(string lookupBy, string lookupVal)
			: base("Virtual item was not found when searching with " + lookupBy + "=" + lookupVal)
		{
		}
	}
}
