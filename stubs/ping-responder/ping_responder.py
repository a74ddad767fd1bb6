#!/usr/bin/env python3
"""Stand-in for the internet host that komunikator pings (outside, can't be reached here).

A plain stand-in: it answers ICMP echo requests sent to this network namespace's addresses after a few
milliseconds. The kernel answers loopback pings in under a millisecond, which the form counts as
offline, so it runs in a network namespace whose kernel echo replies are off
(net.ipv4.icmp_echo_ignore_all=1); with it stopped, pings go unanswered.

    python3 ping_responder.py [--delay-ms 3]
"""
import argparse
import socket
import struct
import time


def checksum(data):
    if len(data) % 2:
        data += b'\0'
    total = sum(struct.unpack('!%dH' % (len(data) // 2), data))
    total = (total >> 16) + (total & 0xFFFF)
    total += total >> 16
    return ~total & 0xFFFF


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument('--delay-ms', type=float, default=3)
    args = parser.parse_args()
    sock = socket.socket(socket.AF_INET, socket.SOCK_RAW, socket.IPPROTO_ICMP)
    print('ping: odpowiadam po %.0f ms' % args.delay_ms, flush=True)
    while True:
        packet, (source, _) = sock.recvfrom(65535)
        header = (packet[0] & 0x0F) * 4
        icmp = packet[header:]
        if len(icmp) < 8 or icmp[0] != 8:            # only echo requests
            continue
        time.sleep(args.delay_ms / 1000)
        reply = b'\0\0\0\0' + icmp[4:]
        reply = reply[:2] + struct.pack('!H', checksum(reply)) + reply[4:]
        sock.sendto(reply, (source, 0))


if __name__ == '__main__':
    main()
