#!/usr/bin/env python3
"""Stand-in for the shop's cloud server of InventoryPos (sign-in, billing and data service).

Not the real server: a small replacement, Python 3 standard library only, that works on the sample
shop in shop.json beside it. Changes (new accounts, new passwords, orders, stock) live in memory
until it stops. The licence is never granted: `leftdays` is 0 for every account and `renew`
answers unpaid, always.

    python3 stubs/cloud.py [port]        (127.0.0.1:8090 unless a port is given)

Every request is a form POST with a `code`; it routes by `code` alone and answers in JSON, but
for `getdbfile`, which answers the shop's SQLite file.
"""
import hashlib
import json
import os
import sqlite3
import sys
import tempfile
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "shop.json"), encoding="utf-8") as f:
    DATA = json.load(f)
ACCOUNTS = {account["phone"]: account for account in DATA["accounts"]}
ORDERS = []


def md5(text):
    return hashlib.md5(text.encode("utf-8")).hexdigest()


def find_staff(number):
    for shop in ACCOUNTS.values():
        for staff in shop["staff"]:
            if staff["phone"] == number:
                return shop, staff
    return None, None


def error(errorstring):
    return {"state": "error", "errorstring": errorstring}


def checkpermission(form, base):
    phone, password = form.get("phone", ""), form.get("password", "")
    account = ACCOUNTS.get(phone)
    if account:
        if account["password"] != md5(password):
            return error("password")
        return {"state": "success", "leftdays": 0, "isonemachine": 0, "framework": 0,
                "oem": DATA["oem"], "help": DATA["help"]}
    shop, staff = find_staff(phone)
    if not staff:
        return error("zhanghao")
    if staff["isoperator"] != 1:
        return error("isoperator")
    if staff["state"] != 1:
        return error("state")
    if staff["password"] != password:
        return error("password")
    return {"state": "staffsuccess", "parent": shop["phone"], "staffname": staff["name"], "oem": DATA["oem"],
            "rolenumber": staff["rolenumber"], "power": staff["power"], "leftdays": 0, "framework": 0,
            "help": DATA["help"]}


def register(form, base):
    phone, password = form.get("phone", ""), form.get("password", "")
    if not phone or not password:
        return {"state": "error", "message": "帐号和密码不能为空"}
    if phone in ACCOUNTS or find_staff(phone)[1]:
        return {"state": "error", "message": "此帐号已注册"}
    ACCOUNTS[phone] = {"phone": phone, "password": md5(password), "name": phone, "staff": [], "subjects": [],
                       "goodstypes": [], "goods": []}
    return {"state": "success", "message": "注册成功"}


def foundpassword(form, base):
    account, password = ACCOUNTS.get(form.get("phone", "")), form.get("password", "")
    if not account:
        return {"state": "error", "message": "此帐号不存在"}
    if not password:
        return {"state": "error", "message": "密码不能为空"}
    account["password"] = md5(password)
    return {"state": "success", "message": "密码已重设"}


def getdbfile(account):
    fd, path = tempfile.mkstemp(suffix=".db")
    os.close(fd)
    try:
        db = sqlite3.connect(path)
        db.execute("CREATE TABLE goodstype (number TEXT, name TEXT)")
        db.execute("CREATE TABLE goods (number TEXT, name TEXT, gtnumber TEXT, unit TEXT, retailprice REAL,"
                   " stock REAL, loweststock REAL, state INTEGER)")
        db.executemany("INSERT INTO goodstype VALUES (?, ?)", [(t["number"], t["name"]) for t in account["goodstypes"]])
        db.executemany("INSERT INTO goods VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                       [(g["number"], g["name"], g["gtnumber"], g["unit"], g["retailprice"], g["stock"],
                         g["loweststock"], g["state"]) for g in account["goods"]])
        db.commit()
        db.close()
        with open(path, "rb") as f:
            return f.read()
    finally:
        os.remove(path)


def getworkers(account):
    admin = {"phone": account["phone"], "name": "管理员", "password": account["password"], "power": "",
             "type": 1, "isoperator": 1, "state": 1, "parent": account["phone"]}
    return [admin] + [{"phone": s["phone"], "name": s["name"], "password": s["password"], "power": s["power"],
                       "type": 0, "isoperator": s["isoperator"], "state": s["state"], "parent": account["phone"]}
                      for s in account["staff"]]


def uploadorder(account, form):
    try:
        order = json.loads(form.get("order", ""))
        goods = {g["number"]: g for g in account["goods"]}
        counts = [(goods[item["number"]], float(item["count"])) for item in order["goods"]]
    except (ValueError, KeyError, TypeError):
        return {"state": "error", "errorstring": "order"}
    for good, count in counts:
        good["stock"] -= count
    ORDERS.append(order)
    return {"state": "success"}


def shop_data(form, base):
    account = ACCOUNTS.get(form.get("phone", ""))
    if not account:
        return error("zhanghao")
    code = form["code"]
    if code == "getdbfile":
        return getdbfile(account)
    if code == "getworkers":
        return getworkers(account)
    if code == "getsubjects":
        return account["subjects"]
    return uploadorder(account, form)


ROUTES = {
    "tryconnection": lambda form, base: {"state": "connected", "type": 0, "version": DATA["version"],
                                         "apkurl": base + DATA["apkurl"], "info": DATA["info"], "message": "",
                                         "serverip": base + "data"},
    "check-update-self": lambda form, base: {"version": DATA["version"], "apkurl": base + DATA["apkurl"]},
    "checkpermission": checkpermission,
    "register": register,
    "foundpassword": foundpassword,
    "renew": lambda form, base: {"state": "unpaid", "message": "尚未支付"},
    "getdbfile": shop_data,
    "getworkers": shop_data,
    "getsubjects": shop_data,
    "uploadorder": shop_data,
}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        form = {key: values[0] for key, values in parse_qs(body, keep_blank_values=True).items()}
        host, port = self.server.server_address[:2]
        route = ROUTES.get(form.get("code"), lambda form, base: error("code"))
        answer = route(form, "http://%s:%d/" % (host, port))
        if isinstance(answer, bytes):
            self.reply(answer, "application/x-sqlite3")
        else:
            self.reply(json.dumps(answer, ensure_ascii=False).encode("utf-8"), "application/json; charset=utf-8")

    def reply(self, body, content_type):
        self.send_response(200)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8090
    server = HTTPServer(("127.0.0.1", port), Handler)
    print("cloud stand-in on http://127.0.0.1:%d/" % port, flush=True)
    server.serve_forever()
