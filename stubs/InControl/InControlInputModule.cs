// Stand-in for the InControl game pad library: the pad's UI input module, which the EventSystem takes as current while it is enabled.
using UnityEngine.EventSystems;

namespace InControl {
	// Like the engine stand-in's other modules it raises no navigation or submit events.
	public class InControlInputModule : BaseInputModule { }
}
