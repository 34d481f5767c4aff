/*
 * Lists the pickup kinds, from three sizes of bomb pack to gravity, size, wind and coin effects,
 * ending with END.
 */
using UnityEngine;

public enum PickupType
{
    BOMBS100,
    BOMBS250,
    BOMBS1000,
    CHECKPOINT,
    NOGRAVITY,
    DOUBLEGRAVITY,
    CRAZYBENNY,
    SMALLBENNY,
    BIGBENNY,
    BENNYBOOST,
    WIND,
    BLASTFRENZY,
    BENNYCOINS,
    END //Not for use only flag for end of list
}
