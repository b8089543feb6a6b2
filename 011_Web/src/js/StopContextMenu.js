// registered by ArtDesign.InitStopContextMenu when copying is turned off (Config.isAllowCopy 0)
document.oncontextmenu = function () { return false; };
document.onselectstart = function () { return false; };
