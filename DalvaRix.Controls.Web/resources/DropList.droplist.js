/*
 * DropList: linked drop-down lists written by DropList.RenderControls.
 * Each list holds the children of the value chosen in the list before it; the first list holds
 * the items whose parent is topParentValue.
 */
function DropList(name, topParentValue, useCookie)
{
    this.name = name;
    this.topParentValue = topParentValue;
    this.useCookie = useCookie;
    this.selects = [];
    this.items = [];
}

/* Writes one list where the control's script stands. */
DropList.prototype.AddSelect = function (id, name, pleaseSelect)
{
    document.write('<select id="' + id + '" name="' + name + '"></select>');
    this.selects.push({ id: id, pleaseSelect: pleaseSelect });
};

DropList.prototype.AddSelectItem = function (text, parentValue, value, selected)
{
    this.items.push({ text: text, parentValue: parentValue, value: value, selected: selected == 'true' });
};

DropList.prototype.InitControl = function ()
{
    var self = this;
    var chosen = [];
    var parentValue = this.topParentValue;
    var i, j, found;
    for (i = 0; i < this.selects.length; i++)
    {
        document.getElementById(this.selects[i].id).onchange = this.ChangeHandler(i);
    }
    for (i = 0; i < this.selects.length; i++)
    {
        found = null;
        for (j = 0; j < this.items.length && found == null; j++)
        {
            if (this.items[j].selected && this.items[j].parentValue == parentValue)
            {
                found = this.items[j].value;
            }
        }
        if (found == null)
        {
            break;
        }
        chosen.push(found);
        parentValue = found;
    }
    if (chosen.length == 0 && this.useCookie)
    {
        chosen = this.ReadCookie();
    }
    this.Fill(0, chosen);
    window.addEventListener('load', function () { self.SetText(); }, false);
};

DropList.prototype.ChangeHandler = function (index)
{
    var self = this;
    return function ()
    {
        self.Fill(index + 1, []);
        if (self.useCookie)
        {
            self.WriteCookie();
        }
        self.SetText();
    };
};

/* Fills the lists from index on: each with the children of the value chosen before it. */
DropList.prototype.Fill = function (index, chosen)
{
    var i, j, list, parentValue;
    for (i = index; i < this.selects.length; i++)
    {
        list = document.getElementById(this.selects[i].id);
        parentValue = i == 0 ? this.topParentValue : document.getElementById(this.selects[i - 1].id).value;
        list.options.length = 0;
        list.options[0] = new Option(this.selects[i].pleaseSelect, '');
        for (j = 0; j < this.items.length; j++)
        {
            if ((i == 0 || parentValue != '') && this.items[j].parentValue == parentValue)
            {
                list.options[list.options.length] = new Option(this.items[j].text, this.items[j].value);
            }
        }
        list.value = chosen[i - index] || '';
        if (list.selectedIndex < 0)
        {
            list.selectedIndex = 0;
        }
    }
};

/* Calls the page's SetDropListText_<ClientID>() so that the SText field carries the chosen texts. */
DropList.prototype.SetText = function ()
{
    var setText = window['SetDropListText_' + this.name.substring(0, this.name.length - 3)];
    if (typeof setText == 'function')
    {
        setText();
    }
};

DropList.prototype.ReadCookie = function ()
{
    var cookies = document.cookie.split('; ');
    var i;
    for (i = 0; i < cookies.length; i++)
    {
        if (cookies[i].indexOf(this.name + '=') == 0)
        {
            return decodeURIComponent(cookies[i].substring(this.name.length + 1)).split(',');
        }
    }
    return [];
};

DropList.prototype.WriteCookie = function ()
{
    var values = [];
    var i;
    for (i = 0; i < this.selects.length; i++)
    {
        values.push(document.getElementById(this.selects[i].id).value);
    }
    document.cookie = this.name + '=' + encodeURIComponent(values.join(',')) + '; path=/';
};
