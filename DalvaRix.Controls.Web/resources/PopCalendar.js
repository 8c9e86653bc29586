/*
 * PopCalendar and CalendarIcon: a month calendar that writes the clicked day into a text box.
 * Embedded under both names; popUpCalendar serves PopCalendar, funShowCalendar CalendarIcon.
 */
var popCalendarWeekDays = ['\u65e5', '\u4e00', '\u4e8c', '\u4e09', '\u56db', '\u4e94', '\u516d'];

function popCalendarPad(number)
{
    return number < 10 ? '0' + number : '' + number;
}

function popCalendarFormat(date, format)
{
    return format.replace('yyyy', date.getFullYear()).replace('mm', popCalendarPad(date.getMonth() + 1)).replace('dd', popCalendarPad(date.getDate()));
}

/* Reads a date written in format; null when the text doesn't hold one. */
function popCalendarParse(text, format)
{
    var year = parseInt(text.substr(format.indexOf('yyyy'), 4), 10);
    var month = parseInt(text.substr(format.indexOf('mm'), 2), 10);
    var day = parseInt(text.substr(format.indexOf('dd'), 2), 10);
    if (isNaN(year) || isNaN(month) || isNaN(day))
    {
        return null;
    }
    return new Date(year, month - 1, day);
}

/* The element's position on the page. */
function popCalendarPosition(element)
{
    var rect = element.getBoundingClientRect();
    return { left: rect.left + window.pageXOffset, top: rect.top + window.pageYOffset, bottom: rect.bottom + window.pageYOffset };
}

/* Draws the month of date into box; a click on a day calls pick(day). */
function popCalendarDraw(box, date, pick, close)
{
    var year = date.getFullYear();
    var month = date.getMonth();
    var first = new Date(year, month, 1).getDay();
    var days = new Date(year, month + 1, 0).getDate();
    var table = document.createElement('table');
    var row = table.insertRow(-1);
    var cell, day, i;

    function link(text, action)
    {
        var c = row.insertCell(-1);
        c.innerHTML = text;
        c.style.cursor = 'pointer';
        c.onclick = action;
        return c;
    }

    table.cellSpacing = 0;
    table.style.fontSize = '12px';
    link('&lt;', function () { popCalendarDraw(box, new Date(year, month - 1, 1), pick, close); }).className = 'calendarPrev';
    cell = row.insertCell(-1);
    cell.colSpan = 4;
    cell.className = 'calendarTitle';
    cell.innerHTML = year + '-' + popCalendarPad(month + 1);
    link('&gt;', function () { popCalendarDraw(box, new Date(year, month + 1, 1), pick, close); }).className = 'calendarNext';
    link('\u00d7', close).className = 'calendarClose';

    row = table.insertRow(-1);
    for (i = 0; i < 7; i++)
    {
        row.insertCell(-1).innerHTML = popCalendarWeekDays[i];
    }
    for (day = 1 - first; day <= days; day++)
    {
        if ((day + first - 1) % 7 == 0)
        {
            row = table.insertRow(-1);
        }
        if (day < 1)
        {
            row.insertCell(-1);
        }
        else
        {
            link(day, (function (d) { return function () { pick(new Date(year, month, d)); }; })(day)).className = 'calendarDay';
        }
    }
    box.innerHTML = '';
    box.appendChild(table);
}

/* PopCalendar: shows the calendar under the image; a day goes into the text box and the hidden field. */
function popUpCalendar(image, textBox, hiddenField, format)
{
    var box = document.getElementById('popCalendarBox');
    var position = popCalendarPosition(image);
    format = format || 'yyyy-mm-dd';
    if (box == null)
    {
        box = document.createElement('div');
        box.id = 'popCalendarBox';
        box.style.cssText = 'position:absolute;z-index:1003;background-color:#ffffff;border:1px solid #999999;font:12px Arial;';
        document.body.appendChild(box);
    }
    box.style.left = position.left + 'px';
    box.style.top = position.bottom + 'px';
    box.style.display = 'block';
    popCalendarDraw(box, popCalendarParse(textBox.value, format) || new Date(), function (day)
    {
        textBox.value = popCalendarFormat(day, format);
        hiddenField.value = textBox.value;
        box.style.display = 'none';
    }, function () { box.style.display = 'none'; });
}

/* CalendarIcon: shows the calendar in #idCalendarBox, over #idCover, beside the icon by the offsets. */
function funShowCalendar(date, targetClientId, iconId, offsetX, offsetY)
{
    var box = document.getElementById('idCalendarBox');
    var cover = document.getElementById('idCover');
    var target = document.getElementById(targetClientId);
    var position = popCalendarPosition(document.getElementById(iconId));
    var start = popCalendarParse(date || target.value, 'yyyy-mm-dd') || new Date();

    function close()
    {
        box.style.display = 'none';
        cover.style.display = 'none';
    }

    box.style.left = (position.left + offsetX) + 'px';
    box.style.top = (position.bottom + offsetY) + 'px';
    box.style.display = 'block';
    popCalendarDraw(box, start, function (day)
    {
        target.value = popCalendarFormat(day, 'yyyy-mm-dd');
        close();
    }, close);
    cover.style.left = box.style.left;
    cover.style.top = box.style.top;
    cover.style.width = box.offsetWidth + 'px';
    cover.style.height = box.offsetHeight + 'px';
    cover.style.display = 'block';
}
