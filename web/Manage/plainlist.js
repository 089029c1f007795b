// Plain list loader for the back office views: fetches a page's JSON list (its ?type=...Ajax answer)
// and draws every column of its rows as a table, with an optional action cell per row.
function plainList(url, tableName, targetId, actions, page) {
  page = page || 1;
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () {
    if (x.readyState != 4) return;
    var html = "";
    try {
      var d = eval("(" + x.responseText + ")"), rows = d[tableName] || [];
      html = "<p>共 " + (d.totalCount || rows.length) + " 条</p><table border='1' cellspacing='0'>";
      for (var i = 0; i < rows.length; i++) {
        var r = rows[i], k;
        if (i == 0) { html += "<tr>"; for (k in r) html += "<th>" + k + "</th>"; html += (actions ? "<th>操作</th>" : "") + "</tr>"; }
        html += "<tr>";
        for (k in r) html += "<td>" + (r[k] === null ? "" : r[k]) + "</td>";
        html += (actions ? "<td>" + actions(r) + "</td>" : "") + "</tr>";
      }
      html += "</table><p><a href='javascript:void(0)' onclick='plainList(\"" + url + "\",\"" + tableName + "\",\"" + targetId + "\"," + (actions ? actions.name || "null" : "null") + "," + Math.max(1, page - 1) + ")'>上一页</a> "
        + "<a href='javascript:void(0)' onclick='plainList(\"" + url + "\",\"" + tableName + "\",\"" + targetId + "\"," + (actions ? actions.name || "null" : "null") + "," + (page + 1) + ")'>下一页</a></p>";
    } catch (e) { html = "<pre>" + x.responseText.replace(/</g, "&lt;") + "</pre>"; }
    document.getElementById(targetId).innerHTML = html;
  };
  x.open("GET", url + (url.indexOf("?") >= 0 ? "&" : "?") + "Page=" + page + "&r=" + Math.random(), true);
  x.send(null);
}
function plainGet(url, done) {
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () { if (x.readyState == 4 && done) done(x.responseText); };
  x.open("GET", url + (url.indexOf("?") >= 0 ? "&" : "?") + "r=" + Math.random(), true);
  x.send(null);
}
