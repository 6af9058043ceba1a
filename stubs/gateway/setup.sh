#!/bin/bash
# Prepares this machine for the gateway and gift server stand-in (gateway.py): points the gateway
# and gift host names at their own loopback addresses in /etc/hosts, makes once (openssl) a local
# certificate authority and a server certificate for those hosts under certs/, and adds the
# authority to the machine's and Mono's trust stores. Safe to run again.
set -e
cd "$(dirname "$0")"
HOSTS="secure.mivono.example=127.0.0.2 secure2.mivono.example=127.0.0.3 sandbox.mivono.example=127.0.0.4
www.mivonogserver1.example=127.0.0.5 www.mivonogserver2.example=127.0.0.6 www.mivonotestserver.example=127.0.0.7"

hosts=$(cat /etc/hosts)
for pair in $HOSTS; do
    name=${pair%%=*}
    hosts=$(printf '%s\n' "$hosts" | grep -v "[[:space:]]${name//./\\.}\$" || true)
    hosts=$(printf '%s\n%s %s' "$hosts" "${pair#*=}" "$name")
done
# Written in place: /etc/hosts may be a mount that cannot be replaced.
printf '%s\n' "$hosts" > /etc/hosts

mkdir -p certs
if [ ! -f certs/server.crt ]; then
    san=$(for pair in $HOSTS; do printf 'DNS:%s,' "${pair%%=*}"; done)
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=cyredex stand-in CA" \
        -keyout certs/ca.key -out certs/ca.crt 2>/dev/null
    openssl req -newkey rsa:2048 -nodes -subj "/CN=secure.mivono.example" \
        -keyout certs/server.key -out certs/server.csr 2>/dev/null
    printf 'subjectAltName=%s\nextendedKeyUsage=serverAuth\n' "${san%,}" > certs/server.ext
    openssl x509 -req -in certs/server.csr -CA certs/ca.crt -CAkey certs/ca.key -CAcreateserial \
        -days 3650 -sha256 -extfile certs/server.ext -out certs/server.crt 2>/dev/null
fi
cp certs/ca.crt /usr/local/share/ca-certificates/cyredex-stand-in-ca.crt
update-ca-certificates >/dev/null 2>&1
cert-sync --quiet /etc/ssl/certs/ca-certificates.crt
