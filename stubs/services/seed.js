// Sample content for the local Parse and S3 stand-ins: card images and tiny MP4s in the bucket, MovieInfo rows, the intro and theater movies; safe to re-run.
const crypto = require('crypto');
const fs = require('fs');
const http = require('http');
const path = require('path');
const zlib = require('zlib');

const PARSE_SERVER_URL = need('PARSE_SERVER_URL');
const PARSE_APPLICATION_ID = need('PARSE_APPLICATION_ID');
const PARSE_MASTER_KEY = need('PARSE_MASTER_KEY');
const S3_BASE_URL = need('S3_BASE_URL');
const STREAMING_ASSETS_PATH = need('STREAMING_ASSETS_PATH');
const ACCESS_KEY_ID = 'YOUR_AWS_ACCESS_KEY_ID';
const SECRET_ACCESS_KEY = 'YOUR_AWS_SECRET_ACCESS_KEY';

const MOVIES = [
  {
    title: 'Nebula Drift',
    tagline: 'Ride the edge of a dying star.',
    availability: 'coming-soon',
    description: 'A slow drift through the glowing remains of a supernova. Coming soon.',
    movieCardPath: '/cards/nebula-menu.png',
    movieHeroCardPath: '/cards/nebula-hero.png',
    androidDownloadSize: '150 MB',
    iosDownloadSize: '140 MB',
    youTube360Link: '',
    androidMoviePath: '/movies/nebula-android.mp4',
    iOSMoviePath: '/movies/nebula-ios.mp4',
  },
  {
    title: 'Orbit Run',
    tagline: 'Once around the planet in four seconds.',
    availability: 'download',
    description: 'Strap in for a full orbit, from the night side to the sunrise.',
    movieCardPath: '/cards/orbit-menu.png',
    movieHeroCardPath: '/cards/orbit-hero.png',
    androidDownloadSize: '120 MB',
    iosDownloadSize: '110 MB',
    youTube360Link: 'https://www.youtube.com/watch?v=starfall360',
    androidMoviePath: '/movies/orbit-android.mp4',
    iOSMoviePath: '/movies/orbit-ios.mp4',
  },
  {
    title: 'Comet Tail',
    tagline: 'Chase the ice.',
    availability: 'download',
    description: 'Follow a comet as it swings past the sun and grows its tail.',
    movieCardPath: '/cards/comet-menu.png',
    movieHeroCardPath: '/cards/comet-hero.png',
    androidDownloadSize: '80 MB',
    iosDownloadSize: '75 MB',
    youTube360Link: '',
    androidMoviePath: '/movies/comet-android.mp4',
    iOSMoviePath: '/movies/comet-ios.mp4',
  },
];

function need(name) {
  if (!process.env[name]) throw new Error(`${name} is not set (source stubs/services/env.sh)`);
  return process.env[name];
}

// PNG: width x height, white, RGB 8-bit.
function crc32(buf) {
  let c = ~0;
  for (const b of buf) {
    c ^= b;
    for (let k = 0; k < 8; k++) c = (c >>> 1) ^ (0xedb88320 & -(c & 1));
  }
  return ~c >>> 0;
}
function pngChunk(type, data) {
  const len = Buffer.alloc(4);
  len.writeUInt32BE(data.length);
  const body = Buffer.concat([Buffer.from(type, 'ascii'), data]);
  const crc = Buffer.alloc(4);
  crc.writeUInt32BE(crc32(body));
  return Buffer.concat([len, body, crc]);
}
function blankPng(width, height) {
  const ihdr = Buffer.alloc(13);
  ihdr.writeUInt32BE(width, 0);
  ihdr.writeUInt32BE(height, 4);
  ihdr[8] = 8; // bit depth
  ihdr[9] = 2; // colour type RGB
  const row = Buffer.concat([Buffer.from([0]), Buffer.alloc(width * 3, 0xff)]);
  const raw = Buffer.concat(Array(height).fill(row));
  return Buffer.concat([
    Buffer.from([0x89, 0x50, 0x4e, 0x47, 0x0d, 0x0a, 0x1a, 0x0a]),
    pngChunk('IHDR', ihdr),
    pngChunk('IDAT', zlib.deflateSync(raw)),
    pngChunk('IEND', Buffer.alloc(0)),
  ]);
}

// MP4: an ftyp box and a moov box holding a version-0 mvhd (timescale 1000).
function box(type, data) {
  const size = Buffer.alloc(4);
  size.writeUInt32BE(8 + data.length);
  return Buffer.concat([size, Buffer.from(type, 'ascii'), data]);
}
function tinyMp4(seconds) {
  const ftyp = box('ftyp', Buffer.concat([Buffer.from('isom'), Buffer.from([0, 0, 2, 0]), Buffer.from('isomiso2mp41')]));
  const mvhd = Buffer.alloc(100);
  mvhd.writeUInt32BE(0, 0); // version 0, flags
  mvhd.writeUInt32BE(0, 4); // creation time
  mvhd.writeUInt32BE(0, 8); // modification time
  mvhd.writeUInt32BE(1000, 12); // timescale
  mvhd.writeUInt32BE(seconds * 1000, 16); // duration
  mvhd.writeUInt32BE(0x00010000, 20); // rate 1.0
  mvhd.writeUInt16BE(0x0100, 24); // volume 1.0
  [0x00010000, 0, 0, 0, 0x00010000, 0, 0, 0, 0x40000000].forEach((v, i) => mvhd.writeUInt32BE(v, 36 + i * 4)); // matrix
  mvhd.writeUInt32BE(2, 96); // next track id
  return Buffer.concat([ftyp, box('moov', box('mvhd', mvhd))]);
}

function request(method, url, headers, body) {
  return new Promise((resolve, reject) => {
    const req = http.request(url, { method, headers }, (res) => {
      const chunks = [];
      res.on('data', (c) => chunks.push(c));
      res.on('end', () => {
        const text = Buffer.concat(chunks).toString();
        if (res.statusCode >= 300) reject(new Error(`${method} ${url}: HTTP ${res.statusCode} ${text}`));
        else resolve(text);
      });
    });
    req.on('error', reject);
    req.end(body);
  });
}

// S3 PUT with a V2 query-string signature, the scheme the game uses for GET.
function s3Put(serverPath, data) {
  const expires = Math.floor(Date.now() / 1000) + 600;
  const resource = new URL(S3_BASE_URL).pathname + serverPath;
  const signature = crypto.createHmac('sha1', SECRET_ACCESS_KEY).update(`PUT\n\n\n${expires}\n${resource}`).digest('base64');
  const url = `${S3_BASE_URL}${serverPath}?AWSAccessKeyId=${ACCESS_KEY_ID}&Expires=${expires}&Signature=${encodeURIComponent(signature)}`;
  return request('PUT', url, { 'Content-Length': data.length }, data);
}

function parse(method, route, body) {
  const headers = { 'X-Parse-Application-Id': PARSE_APPLICATION_ID, 'X-Parse-Master-Key': PARSE_MASTER_KEY };
  if (body) headers['Content-Type'] = 'application/json';
  return request(method, PARSE_SERVER_URL + route, headers, body && JSON.stringify(body)).then(JSON.parse);
}

async function main() {
  const png = blankPng(8, 8);
  const mp4 = tinyMp4(4);
  for (const m of MOVIES) {
    await s3Put(m.movieCardPath, png);
    await s3Put(m.movieHeroCardPath, png);
    if (m.availability === 'download') {
      await s3Put(m.androidMoviePath, mp4);
      await s3Put(m.iOSMoviePath, mp4);
    }
  }

  // Replace the rows: delete them all and drop the class, so the new rows come back in this order.
  const { results } = await parse('GET', '/classes/MovieInfo?limit=1000');
  for (const row of results) await parse('DELETE', `/classes/MovieInfo/${row.objectId}`);
  await parse('DELETE', '/schemas/MovieInfo').catch(() => {});
  for (const m of MOVIES) await parse('POST', '/classes/MovieInfo', m);

  fs.mkdirSync(STREAMING_ASSETS_PATH, { recursive: true });
  fs.writeFileSync(path.join(STREAMING_ASSETS_PATH, 'intro.mp4'), tinyMp4(3));
  fs.writeFileSync(path.join(STREAMING_ASSETS_PATH, 'theater.mp4'), tinyMp4(8));
  console.log(`seeded ${MOVIES.length} MovieInfo rows, bucket objects, intro.mp4 and theater.mp4 in ${STREAMING_ASSETS_PATH}`);
}

main().catch((err) => {
  console.error(err.message);
  process.exit(1);
});
