#!/usr/bin/env python3
# Stand-in for the institute's result site, which these machines cannot reach. The browser uses it as
# its HTTP proxy (stubs/chromium); it serves the result form and renders results from stubs/results.csv.
import csv
import html
import os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

PORT = 8931
URL = 'http://www.ismdhanbad.ac.in/result/admin/result.php'
DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'results.csv')
FORM = ('<form method="post" action="result.php">Admission No: <input type="text" id="appno" name="appno">'
        '<input type="submit" name="submit" value="Show Result"></form>')
RESULT = '''<h2>ISM Dhanbad</h2><h3>Office of the Controller of Examinations</h3>
<p>Result of the End Semester Examinations, Winter Session of 2014-15</p><p>Admission Number of the Student: {0}</p>
<p>Name of the Student as recorded by the Examination Section: {1}</p><p>Course/Branch/Semester: {2}</p>
<p>Result: GPA OGPA = {3} {4} declared by Indian School of Mines, Dhanbad</p>
<p>Note: This result is provisional. Errors, if any, should be reported in writing to the Examination Section
within fifteen days of the declaration of the result, quoting the admission number of the student.</p>'''


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        self.answer(FORM if self.path == URL else None)

    def do_POST(self):
        if self.path != URL:
            return self.answer(None)
        form = parse_qs(self.rfile.read(int(self.headers.get('Content-Length', 0))).decode())
        appno = form.get('appno', [''])[0]
        with open(DATA, newline='') as f:
            row = next((r for r in csv.reader(f) if r and r[0] == appno), None)
        if row:
            self.answer(RESULT.format(*map(html.escape, row)))
        else:
            self.answer('<p>No result found for admission number %s.</p>' % html.escape(appno))

    def answer(self, body):
        if body is None:
            return self.send_error(404)
        data = ('<html><body>%s</body></html>' % body).encode()
        self.send_response(200)
        self.send_header('Content-Type', 'text/html; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


ThreadingHTTPServer(('127.0.0.1', PORT), Handler).serve_forever()
