<%@ Page Language="C#" %>
<%-- Product add, step 1: choose the category; ProductAdd_Step2.aspx takes its number as catid. The tree comes from GetAllCategory.aspx ("var data = [...]": per top category [name, no], [no, [name, no]...], [parentNo, [name, no]...] for depth 2, the same for depth 3). --%>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加商品：选择分类</title>
<script type="text/javascript" src="GetAllCategory.aspx"></script>
</head>
<body>
<h2>添加商品：选择商品分类</h2>
<form method="get" action="ProductAdd_Step2.aspx">
<select name="catid" id="catid" size="15"></select>
<input type="submit" value="下一步" />
</form>
<script type="text/javascript">
(function () {
  var sel = document.getElementById("catid");
  function add(name, no, depth) {
    var o = document.createElement("option");
    o.value = no; o.text = new Array(depth + 1).join("　") + "├" + String(name).replace(/ ?->$/, "");
    sel.appendChild(o);
  }
  if (typeof data == "undefined") return;
  for (var i = 0; i + 1 < data.length; i += 4) {
    var top = data[i], kids = data[i + 1] || [], d2 = data[i + 2] || [], d3 = data[i + 3] || [];
    add(top[0], top[1], 0);
    for (var j = 1; j < kids.length; j++) {
      if (!kids[j]) continue;
      add(kids[j][0], kids[j][1], 1);
      for (var k = 0; k + 1 < d2.length; k += 2) {
        if (d2[k] != kids[j][1]) continue;
        add(d2[k + 1][0], d2[k + 1][1], 2);
        for (var m = 0; m + 1 < d3.length; m += 2) if (d3[m] == d2[k + 1][1]) add(d3[m + 1][0], d3[m + 1][1], 3);
      }
    }
  }
})();
</script>
</body>
</html>
