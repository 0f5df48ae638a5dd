/*
 * An application name entry; templates key each object's extended data by such an entry.
 */
using ACadSharp.Attributes;

namespace ACadSharp.Tables
{
	[DxfName(DxfFileToken.TableAppId)]
	[DxfSubClass(DxfSubclassMarker.ApplicationId)]
	public class AppId : TableEntry
	{
		public override string ObjectName => DxfFileToken.TableAppId;

		public override string SubclassMarker => DxfSubclassMarker.ApplicationId;
	}
}
