/*
 * Settable expression text that Evaluate turns into an untyped object result.
 */
namespace ExpressionEvaluation {
	public interface IExpression {
		string Expression { get; set; }
		object Evaluate();
	}
}
