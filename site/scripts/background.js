// Background image for the master page: WebSitePage.SetupTiledImages calls these on body onload
// and onresize. IMG_BG_IMAGE is zoomed to cover the window inside DIV_BG_IMAGE, placed at pos
// ("center", or words such as "left top" or "right bottom").
var bgDiv, bgImg, bgPos;

function initDHTMLAPI(divId, imgId, pos)
{
    bgDiv = document.getElementById(divId);
    bgImg = document.getElementById(imgId);
    bgPos = pos || "center";
}

function CenterZoomBG()
{
    if (!bgDiv || !bgImg || !bgImg.naturalWidth) return;
    var width = window.innerWidth || document.documentElement.clientWidth;
    var height = window.innerHeight || document.documentElement.clientHeight;
    var zoom = Math.max(width / bgImg.naturalWidth, height / bgImg.naturalHeight);
    var imgWidth = Math.ceil(bgImg.naturalWidth * zoom), imgHeight = Math.ceil(bgImg.naturalHeight * zoom);
    bgImg.style.position = "absolute";
    bgImg.style.width = imgWidth + "px";
    bgImg.style.height = imgHeight + "px";
    bgImg.style.left = (bgPos.indexOf("left") >= 0 ? 0 : bgPos.indexOf("right") >= 0 ? width - imgWidth : (width - imgWidth) / 2) + "px";
    bgImg.style.top = (bgPos.indexOf("top") >= 0 ? 0 : bgPos.indexOf("bottom") >= 0 ? height - imgHeight : (height - imgHeight) / 2) + "px";
}
