// Stand-in for Nethereum's Unity client namespace, which TrainerManager names but does not call into.
namespace Nethereum.JsonRpc.UnityClient
{
    public class UnityRpcRequest { }
}
