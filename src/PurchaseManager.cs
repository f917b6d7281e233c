/*
 * Declares three enums: item categories with explicit numeric values, kinds of filter item, and
 * whether a face filter is built in or custom.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ItemType
{
    /// <summary>
    /// Zero is the default for an unassigned ItemType field, so such fields read as eNull.
    /// </summary>
    eNull                       = 0,

    eDiyFaceFilter              = 1,
    eDiyEyeShadow               = 2,
    eDiyRouge                   = 3,
    eDiyNose                    = 4,
    eDiyBlusher                 = 5,
    eDiyHeadWear                = 6,

    eBuildIn                    = 7,

    eDecorationParticle         = 8,
    eDecorationPhotoFrame       = 9,
    eDecorationPaper            = 10,
    eDecorationText             = 11,

    eNewFaceColor               = 12,
    eNewFacePattern             = 13,
    eNewFaceNose                = 14,
    eNewFaceSticker             = 15,

    eNoADs                      = 16,

    /// <summary>
    /// At 17, eAll is above every other ItemType value.
    /// </summary>
    eAll = 17
}
public enum FilterItemType
{
    /// <summary>
    /// Members after eNone count up implicitly, so eColor is 1 and eSticker is 4.
    /// </summary>
    eNone = 0,
    eColor,
    ePattern,
    eNose,
    eSticker
}
public enum FaceFilterType
{
    /// <summary>
    /// Implicitly 0, so eBuildIn is the default FaceFilterType.
    /// </summary>
    eBuildIn,
    eCustom
}
