/*
 * ControlTips: shows the tip box #tipsId just under the element #controlId when it takes the focus
 * (the blur handler that ControlTips writes hides it again).
 */
function tipscontrolonfocus(controlId, tipsId)
{
    var control = document.getElementById(controlId);
    var tips = document.getElementById(tipsId);
    var rect = control.getBoundingClientRect();
    var origin = { left: -window.pageXOffset, top: -window.pageYOffset };
    tips.style.display = 'block';
    if (tips.offsetParent != null && tips.offsetParent != document.body)
    {
        origin = tips.offsetParent.getBoundingClientRect();
    }
    tips.style.left = (rect.left - origin.left) + 'px';
    tips.style.top = (rect.bottom - origin.top) + 'px';
}
