/*
 * Declares a plain data holder with a settable integer id, name and prefix.
 */
namespace EvlaRix
{
	#region TemplateColumn Class

	public class TemplateColumn
	{
		public int Id { get; set; }

		public string Name { get; set; }
		
		public string Prefix { get; set; }
	}
	
	#endregion
}
