/*
 * The server choices: Own, Google or Test.
 */
namespace CalbeVio.Network
{
    public enum Servers
    {
        Own,
        Google,
        Test
    }
}
