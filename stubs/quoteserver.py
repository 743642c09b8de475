#!/usr/bin/env python3
# Stand-in for the web quote service that StockInfo reads (quotes.csv for Refresh, table.csv for
# History). An HTTP server on 127.0.0.1 that the program reaches as its proxy, answering from a
# price table: a CSV file of Symbol,Date,Open,High,Low,Close,Volume, read afresh for each request.
# Usage: quoteserver.py PORT TABLE.csv
import csv, sys
from datetime import date, datetime
from decimal import Decimal
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit, parse_qs


def rows_of(symbol):
	with open(sys.argv[2], newline='') as f:
		rows = [r for r in csv.DictReader(f) if r['Symbol'].upper() == symbol]
	return sorted(rows, key=lambda r: r['Date'])


def quote(symbol):
	rows = rows_of(symbol)
	if not rows:
		return symbol + ',0.00,N/A,N/A,N/A,N/A,N/A,N/A,N/A'
	r = rows[-1]
	change = Decimal(r['Close']) - Decimal(rows[-2]['Close']) if len(rows) > 1 else Decimal(0)
	day = datetime.strptime(r['Date'], '%Y-%m-%d')
	return ','.join([symbol, r['Close'], '%d/%d/%d' % (day.month, day.day, day.year), '4:00pm',
		'%.2f' % change if change == 0 else '%+.2f' % change, r['Open'], r['High'], r['Low'], r['Volume']])


class Handler(BaseHTTPRequestHandler):
	def do_GET(self):
		url = urlsplit(self.path)
		q = {k: v[0] for k, v in parse_qs(url.query).items()}
		if url.path.endswith('/quotes.csv'):
			body = ''.join(quote(s.upper()) + '\n' for s in q['s'].split(','))
		elif url.path.endswith('/table.csv'):
			first = date(int(q['c']), int(q['a']) + 1, int(q['b'])).isoformat()
			last = date(int(q['f']), int(q['d']) + 1, int(q['e'])).isoformat()
			rows = rows_of(q['s'].upper())
			if not rows:
				self.send_error(404)
				return
			body = 'Date,Open,High,Low,Close,Volume,Adj Close\n' + ''.join(
				','.join([r['Date'], r['Open'], r['High'], r['Low'], r['Close'], r['Volume'], r['Close']]) + '\n'
				for r in reversed(rows) if first <= r['Date'] <= last)
		else:
			self.send_error(404)
			return
		data = body.encode()
		self.send_response(200)
		self.send_header('Content-Type', 'text/plain')
		self.send_header('Content-Length', str(len(data)))
		self.end_headers()
		self.wfile.write(data)

	def log_message(self, *args):
		pass


HTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
