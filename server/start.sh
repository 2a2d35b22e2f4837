#!/usr/bin/env bash
# Starts Debian's vsftpd as the FTPS server for the tests and the example: implicit TLS on port 990,
# user ftpuser with password ftppass, a self-signed certificate for localhost in server/ssl/.
set -e
cd "$(dirname "$0")"
command -v vsftpd >/dev/null || { apt-get update && apt-get install -y vsftpd openssl; }
id ftpuser >/dev/null 2>&1 || useradd -m -s /bin/bash ftpuser
echo ftpuser:ftppass | chpasswd
mkdir -p ssl /var/run/vsftpd/empty
[ -f ssl/cert.pem ] || openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj /CN=localhost \
  -addext subjectAltName=DNS:localhost -keyout ssl/key.pem -out ssl/cert.pem 2>/dev/null
(exec 3<>/dev/tcp/127.0.0.1/990) 2>/dev/null ||
  vsftpd "$PWD/vsftpd.conf" -orsa_cert_file="$PWD/ssl/cert.pem" -orsa_private_key_file="$PWD/ssl/key.pem"
