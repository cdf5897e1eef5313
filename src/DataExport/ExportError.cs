/*
 * Defines a fixed set of export errors, each pairing a short name with a message passed to the
 * MyError base.
 */
namespace DaqCentral.DataExport
{
	internal class ExportError : MyError
	{
		#region Instance Management

		/// <summary>
		/// Private, so the static fields below are the only instances.
		/// </summary>
		private ExportError( string name, string message ) : base( name, message )
		{
		}

		#endregion

		#region Error Instances

		internal static ExportError NoColumns = new ExportError( "No Columns Error", "Data file contains no columns." );
		internal static ExportError OutputFile = new ExportError( "Output File Error", "Couldn't create output file." );

		#endregion
	}
}
