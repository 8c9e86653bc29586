/*
 * PopTree: the pop-up panel of PopDataTree and AreaTree, and the fields that it fills.
 */
function Show(clientId)
{
    var panel = document.getElementById('divTreeview_' + clientId);
    var frame = document.getElementById('frmTreeview_' + clientId);
    var rect = document.getElementById('SearchImage_' + clientId).getBoundingClientRect();
    var origin = { left: -window.pageXOffset, top: -window.pageYOffset };
    panel.style.display = 'block';
    if (panel.offsetParent != null && panel.offsetParent != document.body)
    {
        origin = panel.offsetParent.getBoundingClientRect();
    }
    panel.style.left = frame.style.left = (rect.left - origin.left) + 'px';
    panel.style.top = frame.style.top = (rect.bottom - origin.top) + 'px';
    frame.style.display = 'block';
}

function Hide(clientId)
{
    document.getElementById('divTreeview_' + clientId).style.display = 'none';
    document.getElementById('frmTreeview_' + clientId).style.display = 'none';
}

function GetTreeValue(textId, text, hiddenId, value)
{
    document.getElementById(textId).value = text;
    if (hiddenId != '')
    {
        document.getElementById(hiddenId).value = value;
    }
}

/* Writes the names and the values of the checked nodes inside the tree, each joined with commas. */
function GetSelect(textId, hiddenId, treeElementId)
{
    var boxes = document.getElementById(treeElementId).getElementsByTagName('input');
    var names = [];
    var values = [];
    var i;
    for (i = 0; i < boxes.length; i++)
    {
        if (boxes[i].type == 'checkbox' && boxes[i].checked)
        {
            names.push(boxes[i].getAttribute('data-name'));
            values.push(boxes[i].value);
        }
    }
    GetTreeValue(textId, names.join(','), hiddenId, values.join(','));
}
