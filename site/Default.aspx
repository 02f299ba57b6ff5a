<%@ Page Language="C#" Inherits="MenuShowEngine.FormsList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Forms</title>
</head>
<body>
    <%= PrintLinks() %>
</body>
</html>
