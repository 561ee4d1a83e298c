using System.Collections;
using System.Collections.Generic;

namespace ASPNetFlash
{
	/// <summary>
	/// Flash variables, kept in the order they were set.
	/// </summary>
	public class FlashVarsItemCollection : IEnumerable
	{
		private List<FlashVariable> m_flashVariables = new List<FlashVariable>();

		/// <summary>
		/// Copies in every variable of another collection.
		/// </summary>
		public void Add(FlashVarsItemCollection flashVariables)
		{
			foreach (FlashVariable flashVar in flashVariables) {
				m_flashVariables.Add(new FlashVariable(flashVar.Name, flashVar.Value));
			}
		}

		/// <summary>
		/// Replaces the value of the variable of that name, or appends a new one.
		/// </summary>
		public void SetValueByName(string str_name, string str_value)
		{
			foreach (FlashVariable flashVar in m_flashVariables) {
				if (flashVar.Name == str_name) {
					flashVar.Value = str_value;
					return;
				}
			}
			m_flashVariables.Add(new FlashVariable(str_name, str_value));
		}

		public IEnumerator GetEnumerator()
		{
			return m_flashVariables.GetEnumerator();
		}
	}
}
