/*
 * Enumerates three tab choices, numbered zero to two in declaration order.
 */
namespace API.Globals
{
    public enum TabSelectedInRobotGrid
    {
        JointsMove,
        CartesianMove,
        Connection,

    }

}
