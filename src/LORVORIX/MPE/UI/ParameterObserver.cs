/*
 * Contract for objects told of an updated Param through NotifyUpdateParameter.
 */
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI
{
	public interface ParameterObserver
	{
		void NotifyUpdateParameter(Param parameter);
	}
}
