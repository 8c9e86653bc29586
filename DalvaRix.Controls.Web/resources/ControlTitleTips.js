/*
 * ControlTitleTips: shows the bound element's title in a styled tip beside the mouse. The title is
 * kept aside while the tip shows, so that the browser's own tooltip doesn't double it.
 */
function controlTitleTipsBox()
{
    var box = document.getElementById('ControlTitleTipsBox');
    if (box == null)
    {
        box = document.createElement('div');
        box.id = 'ControlTitleTipsBox';
        box.className = 'ControlTitleTips';
        box.style.display = 'none';
        document.body.appendChild(box);
    }
    return box;
}

function plts(element, event)
{
    var box = controlTitleTipsBox();
    if (element.title != '')
    {
        element.tipsTitle = element.title;
        element.title = '';
    }
    box.innerHTML = '';
    box.appendChild(document.createTextNode(element.tipsTitle));
    box.style.display = 'block';
    moveToMouseLoc(event);
}

function moveToMouseLoc(event)
{
    var box = controlTitleTipsBox();
    box.style.left = (event.pageX + 12) + 'px';
    box.style.top = (event.pageY + 16) + 'px';
}

function clearLoc(element)
{
    controlTitleTipsBox().style.display = 'none';
    if (element.tipsTitle != null)
    {
        element.title = element.tipsTitle;
    }
}
