namespace RenleRa.Json.Examples
{
	/// <summary>
	/// Which model of the examples an object is: the base model or its subclass.
	/// </summary>
	public enum JNObjectType
	{
		BaseClass,
		SubClass
	}
}
