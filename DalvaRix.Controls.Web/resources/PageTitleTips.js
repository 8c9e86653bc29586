/*
 * PageTitleTips: once the page has loaded, every element that has a title shows that title in a
 * styled tip beside the mouse instead of the browser's own tooltip.
 */
function pageTitleTipsInit()
{
    var box = document.createElement('div');
    var elements = document.body.getElementsByTagName('*');
    var titled = [];
    var i;
    box.className = 'PageTitleTips';
    box.id = 'PageTitleTipsBox';
    box.style.display = 'none';
    document.body.appendChild(box);

    function move(event)
    {
        box.style.left = (event.pageX + 12) + 'px';
        box.style.top = (event.pageY + 16) + 'px';
    }

    function show(event)
    {
        if (event.tipsShown)
        {
            return;
        }
        event.tipsShown = true;
        box.innerHTML = '';
        box.appendChild(document.createTextNode(this.tipsTitle));
        box.style.display = 'block';
        move(event);
    }

    function hide()
    {
        box.style.display = 'none';
    }

    for (i = 0; i < elements.length; i++)
    {
        if (elements[i].title)
        {
            titled.push(elements[i]);
        }
    }
    for (i = 0; i < titled.length; i++)
    {
        titled[i].tipsTitle = titled[i].title;
        titled[i].removeAttribute('title');
        titled[i].addEventListener('mouseover', show, false);
        titled[i].addEventListener('mousemove', move, false);
        titled[i].addEventListener('mouseout', hide, false);
    }
}

window.addEventListener('load', pageTitleTipsInit, false);
