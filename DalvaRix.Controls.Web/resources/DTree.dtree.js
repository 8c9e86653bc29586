/*
 * dTree: the client tree that DataTree writes. The page sets config and icon, adds the nodes,
 * then writes the tree: its string form is the tree's HTML.
 * Names come HTML-encoded from the server and descriptions as HTML; the rest is plain text.
 */
function dTree(objName, treeElementId, descTitle, styleClass)
{
    this.obj = objName;
    this.treeElementId = treeElementId;
    this.descTitle = descTitle;
    this.styleClass = styleClass;
    this.config = { inOrder: false, useCheckBox: false, useRelationParent: false, useLines: true, useIcons: true, useShowTips: false };
    this.icon = { root: '', folder: '', folderOpen: '', node: '', empty: '', line: '', join: '', joinBottom: '',
        plus: '', plusBottom: '', minus: '', minusBottom: '', nlPlus: '', nlMinus: '' };
    this.nodes = [];
}

/* Encodes plain text for a double-quoted attribute. */
function dTreeEncode(text)
{
    return String(text).replace(/&/g, '&amp;').replace(/"/g, '&quot;').replace(/</g, '&lt;');
}

dTree.prototype.add = function (id, parentId, name, url, value, title, desc, target, icon, iconOpen, open, checked, enableCheck)
{
    this.nodes.push({ index: this.nodes.length, id: id, parentId: parentId, name: name, url: url, value: value, title: title, desc: desc,
        target: target, icon: icon, iconOpen: iconOpen, open: open, checked: checked, enableCheck: enableCheck !== false, children: [] });
};

dTree.prototype.toString = function ()
{
    var byId = {};
    var html = '<div id="' + this.treeElementId + '" class="' + this.styleClass + '">';
    var i, node;
    for (i = 0; i < this.nodes.length; i++)
    {
        byId['n' + this.nodes[i].id] = this.nodes[i];
    }
    for (i = 0; i < this.nodes.length; i++)
    {
        node = this.nodes[i];
        node.parent = byId['n' + node.parentId] || null;
        if (node.parent != null)
        {
            node.parent.children.push(node);
        }
    }
    for (i = 0; i < this.nodes.length; i++)
    {
        if (this.nodes[i].parent == null)
        {
            html += this.nodeHtml(this.nodes[i], []);
        }
    }
    return html + '</div>';
};

/* One node and its children; indent says, for each level above, whether a line runs down it. */
dTree.prototype.nodeHtml = function (node, indent)
{
    var isRoot = node.parent == null;
    var last = this.isLast(node);
    var open = isRoot || node.open;
    var id = this.obj + node.index;
    var html = '<div class="dTreeNode">';
    var i;
    for (i = 0; i < indent.length; i++)
    {
        html += '<img src="' + dTreeEncode(indent[i] && this.config.useLines ? this.icon.line : this.icon.empty) + '" alt="" />';
    }
    if (!isRoot)
    {
        html += '<img id="j' + id + '" src="' + dTreeEncode(this.joinIcon(node, open)) + '" alt=""'
            + (node.children.length > 0 ? ' style="cursor:pointer" onclick="' + this.obj + '.o(' + node.index + ')"' : '') + ' />';
    }
    if (this.config.useIcons)
    {
        html += '<img id="i' + id + '" src="' + dTreeEncode(this.nodeIcon(node, open)) + '" alt="" />';
    }
    if (this.config.useCheckBox && !isRoot)
    {
        html += '<input type="checkbox" id="c' + id + '" value="' + dTreeEncode(node.value) + '" data-name="' + node.name + '"'
            + (node.checked ? ' checked="checked"' : '') + (node.enableCheck ? '' : ' disabled="disabled"')
            + ' onclick="' + this.obj + '.c(' + node.index + ')" />';
    }
    html += this.linkHtml(node, id) + '</div>';
    if (node.children.length > 0)
    {
        html += '<div id="d' + id + '" class="clip" style="display:' + (open ? 'block' : 'none') + '">';
        for (i = 0; i < node.children.length; i++)
        {
            html += this.nodeHtml(node.children[i], isRoot ? [] : indent.concat([!last]));
        }
        html += '</div>';
    }
    return html;
};

/* The node's name, linked to its url; "#" and "javascript:" urls run in the page itself. */
dTree.prototype.linkHtml = function (node, id)
{
    var attributes = ' id="s' + id + '"' + (node.title ? ' title="' + dTreeEncode(node.title) + '"' : '');
    var inPage;
    if (this.config.useShowTips && node.desc)
    {
        attributes += ' onmouseover="' + this.obj + '.t(' + node.index + ', event)" onmouseout="MouseTipsHide()"';
    }
    if (node.url == null)
    {
        return '<span' + attributes + '>' + node.name + '</span>';
    }
    inPage = node.url == '#' || node.url.indexOf('javascript:') == 0;
    return '<a class="node"' + attributes + ' href="' + dTreeEncode(node.url == '#' ? 'javascript:void(0)' : node.url) + '"'
        + (!inPage && node.target ? ' target="' + dTreeEncode(node.target) + '"' : '') + '>' + node.name + '</a>';
};

dTree.prototype.isLast = function (node)
{
    return node.parent == null || node.parent.children[node.parent.children.length - 1] == node;
};

dTree.prototype.joinIcon = function (node, open)
{
    var last = this.isLast(node);
    if (node.children.length == 0)
    {
        return this.config.useLines ? (last ? this.icon.joinBottom : this.icon.join) : this.icon.empty;
    }
    if (!this.config.useLines)
    {
        return open ? this.icon.nlMinus : this.icon.nlPlus;
    }
    return open ? (last ? this.icon.minusBottom : this.icon.minus) : (last ? this.icon.plusBottom : this.icon.plus);
};

dTree.prototype.nodeIcon = function (node, open)
{
    if (node.parent == null)
    {
        return this.icon.root;
    }
    if (open && node.iconOpen && node.children.length > 0)
    {
        return node.iconOpen;
    }
    if (node.icon)
    {
        return node.icon;
    }
    return node.children.length == 0 ? this.icon.node : (open ? this.icon.folderOpen : this.icon.folder);
};

/* Opens or closes a node. */
dTree.prototype.o = function (index)
{
    var node = this.nodes[index];
    var id = this.obj + index;
    var children = document.getElementById('d' + id);
    var open = children.style.display == 'none';
    children.style.display = open ? 'block' : 'none';
    document.getElementById('j' + id).src = this.joinIcon(node, open);
    if (this.config.useIcons)
    {
        document.getElementById('i' + id).src = this.nodeIcon(node, open);
    }
};

/* A checkbox changed: its children follow it; with useRelationParent a check also checks the parents. */
dTree.prototype.c = function (index)
{
    var node = this.nodes[index];
    var checked = document.getElementById('c' + this.obj + index).checked;
    this.checkChildren(node, checked);
    if (checked && this.config.useRelationParent)
    {
        for (node = node.parent; node != null; node = node.parent)
        {
            this.check(node, true);
        }
    }
};

dTree.prototype.checkChildren = function (node, checked)
{
    var i;
    for (i = 0; i < node.children.length; i++)
    {
        this.check(node.children[i], checked);
        this.checkChildren(node.children[i], checked);
    }
};

dTree.prototype.check = function (node, checked)
{
    var box = document.getElementById('c' + this.obj + node.index);
    if (box != null && !box.disabled)
    {
        box.checked = checked;
    }
};

/* Shows the node's description through MouseTips. */
dTree.prototype.t = function (index, event)
{
    MouseTipsShow('<b>' + this.descTitle + '</b><br />' + this.nodes[index].desc, event);
};
