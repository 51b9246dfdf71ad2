// Stand-in for the MultiOne communication layer (CommLayerInterface, CommLayer).
namespace CommLayerInterface
{
    public enum CommType
    {
        None,
        Dali,
        NFC,
        DALI_D4i_FT
    }
}

namespace CommLayer
{
    public interface ICommunicationManager
    {
    }
}
