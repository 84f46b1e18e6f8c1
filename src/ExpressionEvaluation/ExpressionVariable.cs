using System.Collections;

namespace ExpressionEvaluation {
	/// <summary>
	/// A named symbol of an expression with the value it starts with, as level data lists them.
	/// </summary>
	public class ExpressionVariable : JsonInterface {
		private const string KEY_NAME = "name";
		private const string KEY_VALUE = "value";

		public string name = string.Empty;

		public object value;

		public ExpressionVariable() {
		}

		/// <summary>
		/// The value the symbol takes: a bool, a number or a string as the data holds it, or null.
		/// </summary>
		public object GetValue() {
			return value;
		}

		public override void FromJson(Hashtable json) {
			if (json.Contains(KEY_NAME)) {
				name = (string)json[KEY_NAME];
			}
			if (json.Contains(KEY_VALUE)) {
				value = json[KEY_VALUE];
			}
		}

		public override void ToJsonObject(Hashtable json) {
			json[KEY_NAME] = name;
			json[KEY_VALUE] = value;
		}
	}
}
