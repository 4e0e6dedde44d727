// Stand-in for I2 Localization: the `I2.Loc` namespace the two shop widgets import (they use none of its types; their
// texts come from NGUI's Localization).
namespace I2.Loc { }
