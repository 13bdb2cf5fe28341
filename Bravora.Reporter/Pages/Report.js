// Each textarea "<n>t" holds a JSON list of {x, y}; it is drawn as a line on canvas "<n>c".
window.onload = function () {
    for (var n = 0; document.getElementById(n + "t"); n++) {
        var points = JSON.parse(document.getElementById(n + "t").value);
        var canvas = document.getElementById(n + "c");
        canvas.width = 1000;
        canvas.height = 200;
        if (points.length === 0) continue;
        var minX = points[0].x, maxX = points[0].x, minY = points[0].y, maxY = points[0].y;
        for (var i = 0; i < points.length; i++) {
            minX = Math.min(minX, points[i].x); maxX = Math.max(maxX, points[i].x);
            minY = Math.min(minY, points[i].y); maxY = Math.max(maxY, points[i].y);
        }
        var context = canvas.getContext("2d");
        context.beginPath();
        for (var j = 0; j < points.length; j++) {
            var x = (points[j].x - minX) / Math.max(1, maxX - minX) * (canvas.width - 10) + 5;
            var y = canvas.height - 5 - (points[j].y - minY) / Math.max(1, maxY - minY) * (canvas.height - 10);
            if (j === 0) context.moveTo(x, y); else context.lineTo(x, y);
        }
        context.stroke();
    }
};
