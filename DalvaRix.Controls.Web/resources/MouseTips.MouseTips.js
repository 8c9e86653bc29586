/*
 * MouseTips: a tip box with given HTML beside the mouse.
 */
function MouseTipsShow(html, event)
{
    var box = document.getElementById('MouseTipsBox');
    if (box == null)
    {
        box = document.createElement('div');
        box.id = 'MouseTipsBox';
        box.className = 'MouseTips';
        document.body.appendChild(box);
    }
    box.innerHTML = html;
    box.style.left = (event.pageX + 12) + 'px';
    box.style.top = (event.pageY + 16) + 'px';
    box.style.display = 'block';
}

function MouseTipsHide()
{
    var box = document.getElementById('MouseTipsBox');
    if (box != null)
    {
        box.style.display = 'none';
    }
}
