/*
 * Parameterless callback raised when a link's state text changes.
 */
namespace Progr_v1
{
    public delegate void changestate();
}
