using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ExpressionEvaluation {
	/// <summary>
	/// Evaluates the condition text of the game's data: boolean and arithmetic expressions over named
	/// symbols. The grammar, loosest binding first:
	///   or:         and (("||" | "|" | "or") and)*
	///   and:        not (("&amp;&amp;" | "&amp;" | "and") not)*
	///   not:        ("!" | "not") not | comparison
	///   comparison: sum (("==" | "=" | "!=" | "&lt;&gt;" | "&lt;" | "&lt;=" | "&gt;" | "&gt;=") sum)?
	///   sum:        product (("+" | "-") product)*
	///   product:    unary (("*" | "/" | "%") unary)*
	///   unary:      "-" unary | primary
	///   primary:    number | 'string' | "string" | true | false | null | symbol | "(" or ")"
	/// A symbol is a letter or underscore followed by letters, digits, underscores or dots, so the
	/// hidden names StringTable gives ("_1168686445") are symbols too. Symbols are set before
	/// evaluation with SetSymbol; one never set reads as null, and null is false where a truth value
	/// is needed. Malformed text throws ExpressionException when the expression is compiled.
	/// </summary>
	public class ExpressionEval : IExpression {
		private string _expression;
		private Node _root;
		private readonly Dictionary<string, object> _symbols = new Dictionary<string, object>();

		public ExpressionEval(string expression) {
			_expression = expression ?? string.Empty;
		}

		/// <summary>
		/// The expression text. Setting it drops the compiled form; the symbols stay.
		/// </summary>
		public string Expression {
			get { return _expression; }
			set {
				_expression = value ?? string.Empty;
				_root = null;
			}
		}

		/// <summary>
		/// Gives a symbol its value, replacing any earlier one.
		/// </summary>
		public void SetSymbol(string name, object value) {
			_symbols[name] = value;
		}

		/// <summary>
		/// Gives every symbol of the table its value unless the symbol already has one.
		/// </summary>
		public void FillMissingSymbols(Dictionary<string, object> values) {
			foreach (KeyValuePair<string, object> pair in values) {
				if (!_symbols.ContainsKey(pair.Key)) {
					_symbols[pair.Key] = pair.Value;
				}
			}
		}

		/// <summary>
		/// The current value of a symbol, null when it was never set.
		/// </summary>
		public object EvaluateClientVariable(string name) {
			object value;
			return _symbols.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>
		/// Sets a symbol; the shape of a Callback&lt;string, object&gt;, for the commands that set
		/// custom variables.
		/// </summary>
		public void OnSetCustomVariable(string name, object value) {
			SetSymbol(name, value);
		}

		/// <summary>
		/// Parses the text into its compiled form. Throws ExpressionException on malformed text.
		/// Blank text compiles to true.
		/// </summary>
		public void GenerateBlocks() {
			_root = new Parser(_expression).ParseAll();
		}

		/// <summary>
		/// The value of the expression over the current symbols; compiles first when needed.
		/// </summary>
		public object Evaluate() {
			if (_root == null) {
				GenerateBlocks();
			}
			return _root.Eval(this);
		}

		/// <summary>
		/// The truth of the expression: false for null, false, 0 and the empty string.
		/// </summary>
		public bool EvaluateBool() {
			return ToBool(Evaluate());
		}

		#region values
		private static bool ToBool(object value) {
			if (value == null) {
				return false;
			}
			if (value is bool) {
				return (bool)value;
			}
			if (value is string) {
				return ((string)value).Length > 0;
			}
			if (IsNumber(value)) {
				return ToDouble(value) != 0.0;
			}
			return true;
		}

		private static bool IsNumber(object value) {
			return value is int || value is long || value is float || value is double || value is short
				|| value is byte || value is uint || value is ulong || value is decimal || value is Enum;
		}

		private static bool IsIntegral(object value) {
			return value is int || value is long || value is short || value is byte || value is uint || value is Enum;
		}

		private static double ToDouble(object value) {
			if (value is Enum) {
				return Convert.ToInt64(value, CultureInfo.InvariantCulture);
			}
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		private static object Number(double value, bool integral) {
			if (integral && value >= int.MinValue && value <= int.MaxValue && value == Math.Floor(value)) {
				return (int)value;
			}
			return value;
		}

		private static bool AreEqual(object a, object b) {
			if (a == null || b == null) {
				return a == null && b == null;
			}
			if (IsNumber(a) && IsNumber(b)) {
				return ToDouble(a) == ToDouble(b);
			}
			if (a is bool || b is bool) {
				return ToBool(a) == ToBool(b);
			}
			return string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.Ordinal);
		}

		private static int Compare(object a, object b, string op) {
			if (IsNumber(a) && IsNumber(b)) {
				return ToDouble(a).CompareTo(ToDouble(b));
			}
			if (a is string && b is string) {
				return string.CompareOrdinal((string)a, (string)b);
			}
			throw new ExpressionException("Cannot compare " + Describe(a) + " " + op + " " + Describe(b));
		}

		private static object Arithmetic(object a, object b, char op) {
			if (op == '+' && (a is string || b is string)) {
				return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
			}
			if (!IsNumber(a) || !IsNumber(b)) {
				throw new ExpressionException("Cannot apply '" + op + "' to " + Describe(a) + " and " + Describe(b));
			}
			double x = ToDouble(a);
			double y = ToDouble(b);
			bool integral = IsIntegral(a) && IsIntegral(b);
			switch (op) {
				case '+': return Number(x + y, integral);
				case '-': return Number(x - y, integral);
				case '*': return Number(x * y, integral);
				case '%':
					if (y == 0.0) {
						throw new ExpressionException("Remainder by zero");
					}
					return Number(x % y, integral);
				default:
					if (y == 0.0) {
						throw new ExpressionException("Division by zero");
					}
					return integral ? Number(Math.Truncate(x / y), true) : x / y;
			}
		}

		private static string Describe(object value) {
			return value == null ? "null" : value.GetType().Name + " " + value;
		}
		#endregion

		#region compiled form
		private abstract class Node {
			public abstract object Eval(ExpressionEval context);
		}

		private sealed class Constant : Node {
			private readonly object _value;
			public Constant(object value) { _value = value; }
			public override object Eval(ExpressionEval context) { return _value; }
		}

		private sealed class Symbol : Node {
			private readonly string _name;
			public Symbol(string name) { _name = name; }
			public override object Eval(ExpressionEval context) { return context.EvaluateClientVariable(_name); }
		}

		private sealed class Unary : Node {
			private readonly string _op;
			private readonly Node _operand;
			public Unary(string op, Node operand) { _op = op; _operand = operand; }
			public override object Eval(ExpressionEval context) {
				object value = _operand.Eval(context);
				if (_op == "!") {
					return !ToBool(value);
				}
				if (!IsNumber(value)) {
					throw new ExpressionException("Cannot negate " + Describe(value));
				}
				return Number(-ToDouble(value), IsIntegral(value));
			}
		}

		private sealed class Binary : Node {
			private readonly string _op;
			private readonly Node _left;
			private readonly Node _right;
			public Binary(string op, Node left, Node right) { _op = op; _left = left; _right = right; }
			public override object Eval(ExpressionEval context) {
				// and/or stop at the left side when it decides the result.
				if (_op == "&&") {
					return ToBool(_left.Eval(context)) && ToBool(_right.Eval(context));
				}
				if (_op == "||") {
					return ToBool(_left.Eval(context)) || ToBool(_right.Eval(context));
				}
				object a = _left.Eval(context);
				object b = _right.Eval(context);
				switch (_op) {
					case "==": return AreEqual(a, b);
					case "!=": return !AreEqual(a, b);
					case "<": return Compare(a, b, _op) < 0;
					case "<=": return Compare(a, b, _op) <= 0;
					case ">": return Compare(a, b, _op) > 0;
					case ">=": return Compare(a, b, _op) >= 0;
					default: return Arithmetic(a, b, _op[0]);
				}
			}
		}
		#endregion

		#region parser
		private enum TokenKind { Number, String, Name, Operator, End }

		private struct Token {
			public TokenKind Kind;
			public string Text;
			public object Value;
			public int Position;
		}

		private sealed class Parser {
			private readonly string _text;
			private readonly List<Token> _tokens = new List<Token>();
			private int _index;

			public Parser(string text) {
				_text = text;
				Tokenize();
			}

			public Node ParseAll() {
				if (_tokens.Count == 1) {
					return new Constant(true);
				}
				Node node = ParseOr();
				if (Current.Kind != TokenKind.End) {
					throw Error("Unexpected '" + Current.Text + "'");
				}
				return node;
			}

			private Token Current { get { return _tokens[_index]; } }

			private bool Accept(params string[] ops) {
				Token token = Current;
				if (token.Kind != TokenKind.Operator && token.Kind != TokenKind.Name) {
					return false;
				}
				for (int i = 0; i < ops.Length; i++) {
					if (string.Equals(token.Text, ops[i], token.Kind == TokenKind.Name ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
						_index++;
						return true;
					}
				}
				return false;
			}

			private Node ParseOr() {
				Node node = ParseAnd();
				while (Accept("||", "|", "or")) {
					node = new Binary("||", node, ParseAnd());
				}
				return node;
			}

			private Node ParseAnd() {
				Node node = ParseNot();
				while (Accept("&&", "&", "and")) {
					node = new Binary("&&", node, ParseNot());
				}
				return node;
			}

			private Node ParseNot() {
				if (Accept("!", "not")) {
					return new Unary("!", ParseNot());
				}
				return ParseComparison();
			}

			private Node ParseComparison() {
				Node node = ParseSum();
				Token token = Current;
				if (token.Kind == TokenKind.Operator) {
					string op = null;
					switch (token.Text) {
						case "==": case "=": op = "=="; break;
						case "!=": case "<>": op = "!="; break;
						case "<": case "<=": case ">": case ">=": op = token.Text; break;
					}
					if (op != null) {
						_index++;
						node = new Binary(op, node, ParseSum());
					}
				}
				return node;
			}

			private Node ParseSum() {
				Node node = ParseProduct();
				while (true) {
					if (Accept("+")) {
						node = new Binary("+", node, ParseProduct());
					} else if (Accept("-")) {
						node = new Binary("-", node, ParseProduct());
					} else {
						return node;
					}
				}
			}

			private Node ParseProduct() {
				Node node = ParseUnary();
				while (true) {
					if (Accept("*")) {
						node = new Binary("*", node, ParseUnary());
					} else if (Accept("/")) {
						node = new Binary("/", node, ParseUnary());
					} else if (Accept("%")) {
						node = new Binary("%", node, ParseUnary());
					} else {
						return node;
					}
				}
			}

			private Node ParseUnary() {
				if (Accept("-")) {
					return new Unary("-", ParseUnary());
				}
				return ParsePrimary();
			}

			private Node ParsePrimary() {
				Token token = Current;
				switch (token.Kind) {
					case TokenKind.Number:
					case TokenKind.String:
						_index++;
						return new Constant(token.Value);
					case TokenKind.Name:
						if (IsWord(token, "and") || IsWord(token, "or") || IsWord(token, "not")) {
							throw Error("Unexpected '" + token.Text + "'");
						}
						_index++;
						if (IsWord(token, "true")) {
							return new Constant(true);
						}
						if (IsWord(token, "false")) {
							return new Constant(false);
						}
						if (IsWord(token, "null")) {
							return new Constant(null);
						}
						return new Symbol(token.Text);
					case TokenKind.Operator:
						if (token.Text == "(") {
							_index++;
							Node node = ParseOr();
							if (!Accept(")")) {
								throw Error("Missing ')'");
							}
							return node;
						}
						throw Error("Unexpected '" + token.Text + "'");
					default:
						throw Error("Unexpected end of expression");
				}
			}

			private static bool IsWord(Token token, string word) {
				return string.Equals(token.Text, word, StringComparison.OrdinalIgnoreCase);
			}

			private ExpressionException Error(string message) {
				return new ExpressionException(message + " at " + Current.Position + " in \"" + _text + "\"");
			}

			private void Tokenize() {
				int i = 0;
				while (i < _text.Length) {
					char c = _text[i];
					if (char.IsWhiteSpace(c)) {
						i++;
					} else if (char.IsDigit(c) || (c == '.' && i + 1 < _text.Length && char.IsDigit(_text[i + 1]))) {
						int start = i;
						while (i < _text.Length && (char.IsDigit(_text[i]) || _text[i] == '.')) {
							i++;
						}
						string number = _text.Substring(start, i - start);
						int integer;
						double real;
						object value;
						if (int.TryParse(number, NumberStyles.None, CultureInfo.InvariantCulture, out integer)) {
							value = integer;
						} else if (double.TryParse(number, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out real)) {
							value = real;
						} else {
							throw new ExpressionException("Bad number '" + number + "' at " + start + " in \"" + _text + "\"");
						}
						Add(TokenKind.Number, number, value, start);
					} else if (char.IsLetter(c) || c == '_') {
						int start = i;
						while (i < _text.Length && (char.IsLetterOrDigit(_text[i]) || _text[i] == '_' || _text[i] == '.')) {
							i++;
						}
						Add(TokenKind.Name, _text.Substring(start, i - start), null, start);
					} else if (c == '\'' || c == '"') {
						int start = i;
						StringBuilder builder = new StringBuilder();
						i++;
						while (i < _text.Length && _text[i] != c) {
							if (_text[i] == '\\' && i + 1 < _text.Length) {
								i++;
							}
							builder.Append(_text[i]);
							i++;
						}
						if (i >= _text.Length) {
							throw new ExpressionException("Unterminated string at " + start + " in \"" + _text + "\"");
						}
						i++;
						Add(TokenKind.String, _text.Substring(start, i - start), builder.ToString(), start);
					} else {
						string two = i + 1 < _text.Length ? _text.Substring(i, 2) : null;
						if (two == "&&" || two == "||" || two == "==" || two == "!=" || two == "<=" || two == ">=" || two == "<>") {
							Add(TokenKind.Operator, two, null, i);
							i += 2;
						} else if ("()!<>=+-*/%&|".IndexOf(c) >= 0) {
							Add(TokenKind.Operator, c.ToString(), null, i);
							i++;
						} else {
							throw new ExpressionException("Unexpected character '" + c + "' at " + i + " in \"" + _text + "\"");
						}
					}
				}
				Add(TokenKind.End, "end", null, _text.Length);
			}

			private void Add(TokenKind kind, string text, object value, int position) {
				Token token = new Token();
				token.Kind = kind;
				token.Text = text;
				token.Value = value;
				token.Position = position;
				_tokens.Add(token);
			}
		}
		#endregion
	}

	/// <summary>
	/// Malformed expression text, or an operation the values don't allow.
	/// </summary>
	public class ExpressionException : Exception {
		public ExpressionException(string message) : base(message) {
		}
	}
}
