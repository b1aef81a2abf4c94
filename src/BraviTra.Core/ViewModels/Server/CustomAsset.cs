/*
 * Asset subtype adding no members, tagged with a derived-type contract name for serialization.
 */
using BraviTra.Core.Net;
using BraviTra.Core.ViewModels.Server.Abstract;

namespace BraviTra.Core.ViewModels.Server;

[JsonDerivedTypeContract("QualaNor.Core.DbModels.CustomAsset, QualaNor.Core")]
public class CustomAsset : Asset
{
    public CustomAsset()
    {
    }
}
