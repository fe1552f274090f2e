// Stands in for UnityEngine.EventSystems.EventSystem: only whether the pointer is over UI, which the host sets.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static EventSystem currentSystem;

		// A scene without an EventSystem object still answers through a detached one.
		public static EventSystem current { get => currentSystem ??= new EventSystem(); set => currentSystem = value; }

		public bool pointerOverUI;

		public bool IsPointerOverGameObject(int pointerId) => pointerOverUI;

		void OnEnable() => currentSystem = this;
	}
}
