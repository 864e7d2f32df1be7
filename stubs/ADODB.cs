// Stand-in for ADODB, Microsoft's COM data access library, which is not served here: only the
// Recordset type that the add-in names. Nothing here yields one, since the Redemption stand-in has no
// SQL engine over MAPI tables.
namespace ADODB
{
    public class Recordset { }
}
