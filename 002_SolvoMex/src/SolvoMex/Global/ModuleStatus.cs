/*
 * Three-state module switch in which Disable is 0, so default(ModuleStatus) is Disable, not
 * Undefined.
 */
namespace SolvoMex.Global;

public enum ModuleStatus
{
    Undefined = -1,
    Disable,
    Enable
}
