/*
 * Declares delegates that convert an input into a value, untyped or from TJson to TValue.
 */
namespace LitJson
{
	internal delegate object ImporterFunc(object input);
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}
