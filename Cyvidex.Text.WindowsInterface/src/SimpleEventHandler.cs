/*
 * Declares a delegate whose sender and argument types are both chosen by the caller.
 */
namespace Cyvidex.Text
{
    public delegate void SimpleEventHandler<TSender, TArgs>(TSender sender, TArgs e);
}
