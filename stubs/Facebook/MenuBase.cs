// Stands in for the Facebook SDK example's MenuBase: an IMGUI menu screen that keeps and logs the last result.
using UnityEngine;

namespace Facebook.Unity.Example
{
	public abstract class MenuBase : MonoBehaviour
	{
		public string LastResponse { get; private set; }

		protected abstract void GetGui();

		protected void OnGUI()
		{
			GetGui();
		}

		protected void LabelAndTextField(string label, ref string text)
		{
			GUILayout.Label(label);
			text = GUILayout.TextField(text);
		}

		protected bool Button(string label) => GUILayout.Button(label);

		protected void HandleResult(IResult result)
		{
			if (result == null) LastResponse = "Null Response";
			else if (!string.IsNullOrEmpty(result.Error)) LastResponse = "Error Response: " + result.Error;
			else if (result.Cancelled) LastResponse = "Cancelled Response: " + result.RawResult;
			else LastResponse = "Success Response: " + result.RawResult;
			Debug.Log(LastResponse);
		}
	}
}
